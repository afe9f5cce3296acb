// Stand-in for UnityEngine.GameObject: components, hierarchy activity, tags, layers, Find, messages and the Unity-4 shortcuts.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal bool isAsset, keepOnLoad;
		bool m_active = true;
		Transform m_transform;

		/// <summary>
		/// Any int is stored here, while Unity reports an error for a layer outside 0 to 31.
		/// </summary>
		public int layer { get; set; }
		/// <summary>
		/// Any string is accepted here, while Unity throws when the tag is not defined in the
		/// project's tag list.
		/// </summary>
		public string tag { get; set; } = "Untagged";

		public GameObject() : this("New Game Object") { }
		public GameObject(string name, params Type[] types)
		{
			this.name = name;
			isAsset = Engine.buildingAssets > 0;
			m_transform = new Transform();
			m_transform.Attach(this);
			components.Add(m_transform);
			Engine.Register(this);
			foreach (Type t in types) AddComponent(t);
		}

		public GameObject gameObject { get { return this; } }
		public Transform transform { get { return m_transform; } }
		public bool activeSelf { get { return m_active; } }
		public bool activeInHierarchy
		{
			get { return m_active && !isAsset && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
		}
		// Unity 3's property, still used by older scripts.
		public bool active { get { return activeInHierarchy; } set { SetActive(value); } }

		public void SetActive(bool value)
		{
			if (m_active == value) return;
			List<GameObject> before = Engine.ActiveSubtree(this);
			m_active = value;
			Engine.ActivityChanged(before, Engine.ActiveSubtree(this));
		}


		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
		public Component AddComponent(Type type)
		{
			Component c = (Component)Activator.CreateInstance(type);
			c.Attach(this);
			components.Add(c);
			Engine.ComponentAdded(c);
			return c;
		}

		public T GetComponent<T>() where T : class { return GetComponent(typeof(T)) as T; }
		public Component GetComponent(Type type)
		{
			foreach (Component c in components) if (type.IsInstanceOfType(c)) return c;
			return null;
		}
		public Component GetComponent(string type)
		{
			foreach (Component c in components) if (c.GetType().Name == type) return c;
			return null;
		}
		public T[] GetComponents<T>() where T : class { return Array.ConvertAll(GetComponents(typeof(T)), c => c as T); }
		public Component[] GetComponents(Type type) { return components.FindAll(c => type.IsInstanceOfType(c)).ToArray(); }
		public T GetComponentInChildren<T>() where T : class { return transform.GetComponentInChildren<T>(); }
		public Component GetComponentInChildren(Type type) { return transform.GetComponentInChildren(type); }
		public T[] GetComponentsInChildren<T>() where T : class { return transform.GetComponentsInChildren<T>(false); }
		public T[] GetComponentsInChildren<T>(bool includeInactive) where T : class { return transform.GetComponentsInChildren<T>(includeInactive); }
		public Component[] GetComponentsInChildren(Type type) { return transform.GetComponentsInChildren(type, false); }
		public Component[] GetComponentsInChildren(Type type, bool includeInactive) { return transform.GetComponentsInChildren(type, includeInactive); }

		public void SendMessage(string method) { SendMessage(method, null, SendMessageOptions.RequireReceiver); }
		public void SendMessage(string method, object value) { SendMessage(method, value, SendMessageOptions.RequireReceiver); }
		public void SendMessage(string method, SendMessageOptions options) { SendMessage(method, null, options); }
		public void SendMessage(string method, object value, SendMessageOptions options)
		{
			Engine.Require(Engine.Send(this, method, value), method, options);
		}
		public void BroadcastMessage(string method) { BroadcastMessage(method, null, SendMessageOptions.RequireReceiver); }
		public void BroadcastMessage(string method, object value) { BroadcastMessage(method, value, SendMessageOptions.RequireReceiver); }
		public void BroadcastMessage(string method, SendMessageOptions options) { BroadcastMessage(method, null, options); }
		public void BroadcastMessage(string method, object value, SendMessageOptions options)
		{
			bool found = false;
			foreach (Transform t in transform.GetComponentsInChildren<Transform>(false)) found |= Engine.Send(t.gameObject, method, value);
			Engine.Require(found, method, options);
		}

		public Renderer renderer { get { return GetComponent<Renderer>(); } }
		public Camera camera { get { return GetComponent<Camera>(); } }
		public AudioSource audio { get { return GetComponent<AudioSource>(); } }
		public Collider collider { get { return GetComponent<Collider>(); } }
		public Rigidbody rigidbody { get { return GetComponent<Rigidbody>(); } }
		public Animation animation { get { return GetComponent<Animation>(); } }
		public ParticleEmitter particleEmitter { get { return GetComponent<ParticleEmitter>(); } }
		public GUIText guiText { get { return GetComponent<GUIText>(); } }

		// Find by name, or by path "A/B" from any object named A ("/A/B" from a root); active objects only.
		public static GameObject Find(string name)
		{
			if (name.Contains("/"))
			{
				bool fromRoot = name.StartsWith("/");
				string[] parts = name.TrimStart('/').Split(new[] { '/' }, 2);
				foreach (GameObject top in Engine.SceneObjects())
				{
					if ((fromRoot && top.transform.parent != null) || top.name != parts[0] || !top.activeInHierarchy) continue;
					Transform t = parts.Length > 1 ? top.transform.Find(parts[1]) : top.transform;
					if (t != null && t.gameObject.activeInHierarchy) return t.gameObject;
				}
				return null;
			}
			foreach (GameObject go in Engine.SceneObjects()) if (go.name == name && go.activeInHierarchy) return go;
			return null;
		}
		/// <summary>
		/// A tag that is not defined gives an empty array in this stub, unlike Unity, which throws.
		/// </summary>
		public static GameObject[] FindGameObjectsWithTag(string tag)
		{
			return Engine.SceneObjects().FindAll(go => go.tag == tag && go.activeInHierarchy).ToArray();
		}

		internal override void DestroyNow()
		{
			if (destroyed) return;
			List<GameObject> before = Engine.ActiveSubtree(this);
			foreach (Transform child in new List<Transform>(transform.children)) child.gameObject.DestroyNow();
			foreach (Component c in components.ToArray()) Engine.DestroyComponent(c, before.Contains(this));
			components.Clear();
			transform.SetParentLocal(null);
			Engine.Unregister(this);
			base.DestroyNow();
		}
	}
}
