// Helpers for building scene objects and prefabs in code, as the editor's scene and prefab files would.
using System;
using UnityEngine;

namespace GameHost
{
	public static class Build
	{
		// A GameObject at a path under a parent ("A/B" makes A then B), with the components asked for.
		public static GameObject Object(string path, Transform parent = null, params Type[] components)
		{
			Transform t = parent;
			foreach (string part in path.Split('/'))
			{
				Transform next = t != null ? t.Find(part) : null;
				if (next == null)
				{
					GameObject go = new GameObject(part);
					if (t != null) { go.transform.parent = t; go.transform.localPosition = Vector3.zero; go.layer = t.gameObject.layer; }
					next = go.transform;
				}
				t = next;
			}
			foreach (Type c in components) t.gameObject.AddComponent(c);
			return t.gameObject;
		}

		public static T Add<T>(GameObject go, Action<T> setup = null) where T : Component
		{
			T c = go.GetComponent<T>() ?? go.AddComponent<T>();
			if (setup != null) setup(c);
			return c;
		}

		// A blank placeholder for missing art.
		public static Renderer Quad(string path, Transform parent = null, bool enabled = true)
		{
			Renderer r = Add<MeshRenderer>(Object(path, parent));
			r.enabled = enabled;
			return r;
		}

		public static Camera MainCamera(Vector3 position, Vector3 lookAt)
		{
			GameObject go = Object("Main Camera");
			go.tag = "MainCamera";
			go.transform.position = position;
			go.transform.LookAt(lookAt);
			return Add<Camera>(go);
		}
	}
}
