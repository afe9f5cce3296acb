// Stand-in for EZGUI (Above and Beyond Software's GUI kit, in the game's modified copy): SpriteRoot, SimpleSprite,
// UIProgressBar and SpriteText as plain data, sized in world units; nothing is drawn.
using UnityEngine;

public class SpriteRoot : MonoBehaviour
{
	public enum ANCHOR_METHOD { UPPER_LEFT, UPPER_CENTER, UPPER_RIGHT, MIDDLE_LEFT, MIDDLE_CENTER, MIDDLE_RIGHT, BOTTOM_LEFT, BOTTOM_CENTER, BOTTOM_RIGHT }

	public float width = 1;
	public float height = 1;
	public bool pixelPerfect;
	public Vector2 lowerLeftPixel;
	public Vector2 pixelDimensions;
	public ANCHOR_METHOD anchor = ANCHOR_METHOD.MIDDLE_CENTER;
	public Color color = Color.white;
	Camera m_renderCamera;

	public Camera renderCamera { get { return m_renderCamera != null ? m_renderCamera : Camera.main; } set { m_renderCamera = value; } }

	public void SetSize(float w, float h) { width = w; height = h; }
	public void Setup(float w, float h, Vector2 lowerleftPixel, Vector2 pixeldimensions)
	{
		SetSize(w, h);
		lowerLeftPixel = lowerleftPixel;
		pixelDimensions = pixeldimensions;
	}
	public void SetLowerLeftPixel(Vector2 p) { lowerLeftPixel = p; }
	public void SetPixelDimensions(Vector2 d) { pixelDimensions = d; }
	public void SetAnchor(ANCHOR_METHOD a) { anchor = a; }
	public void SetColor(Color c) { color = c; }
	public void SetMaterial(Material m) { if (renderer != null) renderer.material = m; }
}

public class SimpleSprite : SpriteRoot { }

public class UIProgressBar : SpriteRoot
{
	float m_value;
	public float Value { get { return m_value; } set { m_value = Mathf.Clamp01(value); } }
}

public class SpriteText : MonoBehaviour
{
	public string text = "";
	public Color color = Color.white;
	public float characterSize = 1;
	public float lineSpacing = 1.1f;
	public float maxWidth;
	// The game's additions: a width limit in pixels, and whether it is on.
	public float maxWdthInPixels;
	public bool maxWdthInPixelsActivated;
	public bool pixelPerfect;
	public TextAsset font;
	public Material fontMaterial;

	public string Text { get { return text; } set { text = value ?? ""; } }
	public float TextHeight { get { return text.Split('\n').Length * characterSize * lineSpacing; } }
	public void SetColor(Color c) { color = c; }
	public void SetFont(TextAsset f, Material m) { font = f; fontMaterial = m; }
}
