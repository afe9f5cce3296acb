// Helpers for building scene objects and prefabs in code, as the editor's scene and prefab files would.
using System;
using System.Reflection;
using UnityEngine;

namespace GameHost
{
	public static class Build
	{
		// A GameObject at a path under a parent ("A/B" makes A then B), with the components asked for.
		public static GameObject Object(string path, Transform parent = null, params Type[] components)
		{
			// Each part of the path reuses a child of that name if one exists, so calling twice
			// with "A/B" adds no second A or B.
			Transform t = parent;
			foreach (string part in path.Split('/'))
			{
				Transform next = t != null ? t.Find(part) : null;
				if (next == null)
				{
					GameObject go = new GameObject(part);
					// New children sit at the parent's origin and take the parent's layer; a root
					// object keeps the default layer.
					if (t != null) { go.transform.parent = t; go.transform.localPosition = Vector3.zero; go.layer = t.gameObject.layer; }
					next = go.transform;
				}
				t = next;
			}
			// Components go only on the last object of the path and are added on every call, even
			// if the object already existed.
			foreach (Type c in components) Serialized(t.gameObject.AddComponent(c));
			return t.gameObject;
		}

		// A new object under parent, even where one of that name is there already.
		public static GameObject New(string name, Transform parent)
		{
			GameObject go = new GameObject(name);
			go.transform.parent = parent;
			return go;
		}

		public static T Add<T>(GameObject go, Action<T> setup = null) where T : Component
		{
			// A component already on the object is reused and passed to setup as it is; only a
			// newly added one goes through Serialized.
			T c = go.GetComponent<T>() ?? (T)Serialized(go.AddComponent<T>());
			if (setup != null) setup(c);
			return c;
		}

		// What the editor's serialization gives a component in a scene or prefab: its serialized lists, arrays,
		// strings and plain classes are never null.
		public static Component Serialized(Component c)
		{
			// Walks up the base types but stops at UnityEngine's own assembly, so only fields
			// declared in game code are filled.
			for (Type t = c.GetType(); t != null && t.Assembly != typeof(Component).Assembly; t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					// Skips non-serialized, readonly and private fields without SerializeField,
					// and leaves any field that already holds a value.
					if (f.IsNotSerialized || f.IsInitOnly || (!f.IsPublic && f.GetCustomAttribute<SerializeField>() == null) || f.GetValue(c) != null) continue;
					Type type = f.FieldType;
					if (type == typeof(string)) f.SetValue(c, "");
					else if (type.IsArray) f.SetValue(c, Array.CreateInstance(type.GetElementType(), 0));
					else if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(System.Collections.Generic.List<>)) f.SetValue(c, Activator.CreateInstance(type));
					else if (type.IsClass && type.IsSerializable && !typeof(UnityEngine.Object).IsAssignableFrom(type) && type.GetConstructor(Type.EmptyTypes) != null) f.SetValue(c, Activator.CreateInstance(type));
				}
			return c;
		}

		// A blank placeholder for missing art.
		public static Renderer Quad(string path, Transform parent = null, bool enabled = true)
		{
			Renderer r = Add<MeshRenderer>(Object(path, parent));
			r.enabled = enabled;
			return r;
		}

		public static SpriteText Text(string path, Transform parent, string text = "")
		{
			return Add<SpriteText>(Object(path, parent), t => t.Text = text);
		}

		// An EZGUI button that calls method on script when tapped, with a collider and a label as EZGUI buttons have.
		public static UIButton Button(string path, Transform parent, MonoBehaviour script, string method)
		{
			GameObject go = Object(path, parent);
			Add<BoxCollider>(go);
			Add<MeshRenderer>(go);
			Text("Text", go.transform);
			return Add<UIButton>(go, b => { b.scriptWithMethodToInvoke = script; b.methodToInvoke = method; });
		}

		// A language's fonts: a blank font and material for each style and screen size.
		public static LanguageFonts Fonts(string language, Transform parent)
		{
			return Add<LanguageFonts>(Object(language, parent), f =>
			{
				foreach (FieldInfo field in typeof(LanguageFonts).GetFields())
				{
					// Every public field of LanguageFonts must hold an array already, and each
					// slot is filled. For language "en", field "small" and slot 0 the asset is
					// named "en_small0".
					Array a = (Array)field.GetValue(f);
					for (int i = 0; i < a.Length; i++)
						a.SetValue(field.FieldType == typeof(TextAsset[]) ? (object)new TextAsset("") { name = language + "_" + field.Name + i } : new Material { name = language + "_" + field.Name + i }, i);
				}
			});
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
