// Stand-in for EZGUI's EZScreenPlacement (the game's copy: DontForceToInt, HORIZONTAL_ALIGN/VERTICAL_ALIGN names):
// places its object at a pixel offset from a screen edge, the centre or another object, through the GUI camera.
using UnityEngine;

public class EZScreenPlacement : MonoBehaviour
{
	public enum HORIZONTAL_ALIGN { NONE, SCREEN, LEFT, RIGHT, CENTER, OBJECT }
	public enum VERTICAL_ALIGN { NONE, SCREEN, TOP, BOTTOM, CENTER, OBJECT }

	[System.Serializable]
	public class RelativeTo
	{
		public HORIZONTAL_ALIGN horizontal = HORIZONTAL_ALIGN.SCREEN;
		public VERTICAL_ALIGN vertical = VERTICAL_ALIGN.SCREEN;
	}

	public Camera RenderCamera;
	public Vector3 screenPos;
	public bool ignoreZ;
	public bool DontForceToInt;
	public RelativeTo relativeTo = new RelativeTo();
	public Transform relativeObject;

	public void SetCamera(Camera c) { RenderCamera = c; PositionOnScreen(); }

	public void PositionOnScreen()
	{
		Camera cam = RenderCamera != null ? RenderCamera : Camera.main;
		if (cam == null) return;
		Vector3 anchor = relativeObject != null ? cam.WorldToScreenPoint(relativeObject.position) : Vector3.zero;
		float x = screenPos.x, y = screenPos.y;
		switch (relativeTo.horizontal)
		{
			case HORIZONTAL_ALIGN.RIGHT: x += Screen.width; break;
			case HORIZONTAL_ALIGN.CENTER: x += Screen.width / 2f; break;
			case HORIZONTAL_ALIGN.OBJECT: x += anchor.x; break;
		}
		switch (relativeTo.vertical)
		{
			case VERTICAL_ALIGN.TOP: y += Screen.height; break;
			case VERTICAL_ALIGN.CENTER: y += Screen.height / 2f; break;
			case VERTICAL_ALIGN.OBJECT: y += anchor.y; break;
		}
		if (!DontForceToInt) { x = Mathf.Round(x); y = Mathf.Round(y); }
		float z = ignoreZ ? cam.WorldToScreenPoint(transform.position).z : screenPos.z;
		transform.position = cam.ScreenToWorldPoint(new Vector3(x, y, z));
	}

	public void PositionOnScreenRecursively()
	{
		foreach (EZScreenPlacement p in GetComponentsInChildren<EZScreenPlacement>(true)) p.PositionOnScreen();
	}
}
