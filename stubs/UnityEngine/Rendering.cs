// Stand-in for Unity's rendering side as plain data (nothing is drawn): Renderer, Material, Shader, Texture, Camera, TextAsset, Font.
using System.Collections.Generic;

namespace UnityEngine
{
	public class Renderer : Component
	{
		Material m_material = new Material();
		public bool enabled { get; set; } = true;
		/// <summary>
		/// Only the enabled flag and the object's active state count here, unlike Unity, where
		/// isVisible needs some camera to see the renderer.
		/// </summary>
		public bool isVisible { get { return enabled && gameObject.activeInHierarchy; } }
		/// <summary>
		/// material and sharedMaterial return one shared instance in this stub, unlike Unity, where
		/// material first gives the renderer its own copy.
		/// </summary>
		public Material material { get { return m_material; } set { m_material = value; } }
		public Material sharedMaterial { get { return m_material; } set { m_material = value; } }
		public Bounds bounds { get { return new Bounds(transform.position, transform.lossyScale); } }
	}
	public class MeshRenderer : Renderer { }

	public class Material : Object
	{
		readonly Dictionary<string, Color> colors = new Dictionary<string, Color>();
		readonly Dictionary<string, Texture> textures = new Dictionary<string, Texture>();
		public Material() { name = "Default-Material"; }
		public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }
		public Texture mainTexture { get { return GetTexture("_MainTex"); } set { SetTexture("_MainTex", value); } }
		public Color GetColor(string prop) { Color c; return colors.TryGetValue(prop, out c) ? c : Color.white; }
		public void SetColor(string prop, Color c) { colors[prop] = c; }
		public Texture GetTexture(string prop) { Texture t; return textures.TryGetValue(prop, out t) ? t : null; }
		public void SetTexture(string prop, Texture t) { textures[prop] = t; }
		/// <summary>
		/// The matrix is ignored here, unlike Unity, which stores it on the material.
		/// </summary>
		public void SetMatrix(string prop, Matrix4x4 m) { }
	}

	public class Texture : Object
	{
		public int width { get; set; }
		public int height { get; set; }
	}
	public class Texture2D : Texture
	{
		public Texture2D(int width, int height) { this.width = width; this.height = height; }
	}

	public class TextAsset : Object
	{
		public TextAsset(string text) { this.text = text; }
		public string text { get; private set; }
		public byte[] bytes { get { return System.Text.Encoding.UTF8.GetBytes(text); } }
	}
}

namespace UnityEngine
{
	// A pinhole camera: maps world points to the screen and back, so a touch finds the ground under it.
	public class Camera : Behaviour
	{
		public float fieldOfView = 60;
		public bool orthographic;
		public float orthographicSize = 5;

		public static Camera main
		{
			get
			{
				foreach (GameObject go in GameObject.FindGameObjectsWithTag("MainCamera"))
				{
					Camera c = go.GetComponent<Camera>();
					if (c != null && c.enabled) return c;
				}
				return null;
			}
		}

		float aspect { get { return (float)Screen.width / Screen.height; } }
		Vector2 HalfSize(float z)
		{
			float h = orthographic ? orthographicSize : z * Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
			return new Vector2(h * aspect, h);
		}

		public Vector3 WorldToScreenPoint(Vector3 p)
		{
			Vector3 l = Quaternion.Inverse(transform.rotation) * (p - transform.position);
			Vector2 half = HalfSize(l.z);
			return new Vector3((l.x / half.x + 1) * 0.5f * Screen.width, (l.y / half.y + 1) * 0.5f * Screen.height, l.z);
		}
		public Vector3 ScreenToWorldPoint(Vector3 s)
		{
			Vector2 half = HalfSize(s.z);
			Vector3 l = new Vector3((s.x / Screen.width * 2 - 1) * half.x, (s.y / Screen.height * 2 - 1) * half.y, s.z);
			return transform.position + transform.rotation * l;
		}
		public Ray ScreenPointToRay(Vector3 s)
		{
			Vector3 far = ScreenToWorldPoint(new Vector3(s.x, s.y, 1));
			if (!orthographic) return new Ray(transform.position, far - transform.position);
			return new Ray(ScreenToWorldPoint(new Vector3(s.x, s.y, 0)), transform.forward);
		}
	}
}
