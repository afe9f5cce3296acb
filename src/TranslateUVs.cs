 /*
  * Scrolls a material's texture by setting its _TranslateRotate matrix on each physics step, but
  * only while the renderer is visible.
  */
 using UnityEngine;
 
 public class TranslateUVs : MonoBehaviour
 {
	public Vector2 translateSpeed = new Vector2(0.5f, 0.5f);
	
	private Matrix4x4 t; 
	
	private Renderer myRenderer;
	
	#region monobehaviour
	void Start()
	{
		myRenderer = renderer;
	}
	protected void FixedUpdate()
	{
		if(myRenderer.isVisible)
		{
	 		// The offset grows with time. With a speed of (0.5, 0.5), at 4 s the offset is (2, 2).
	 		t = Matrix4x4.TRS(Time.time * translateSpeed, Quaternion.identity, Vector3.one);
		 	myRenderer.material.SetMatrix("_TranslateRotate", t);
		}
	}
	#endregion
	
 }
