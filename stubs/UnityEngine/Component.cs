// Stand-in for UnityEngine.Component, Behaviour and MonoBehaviour: lookups, messages, Invoke and coroutines.
using System;
using System.Collections;

namespace UnityEngine
{
	public class Component : Object
	{
		GameObject m_gameObject;
		internal bool awakened;

		internal void Attach(GameObject go) { m_gameObject = go; }
		internal override void DestroyNow()
		{
			if (destroyed) return;
			// Destroying a Transform here destroys its whole object, unlike Unity, which refuses
			// to destroy a Transform component and logs an error.
			if (this is Transform) { gameObject.DestroyNow(); return; }
			Engine.DestroyComponent(this, gameObject.activeInHierarchy);
			gameObject.components.Remove(this);
		}

		public GameObject gameObject { get { return m_gameObject; } }
		public Transform transform { get { return m_gameObject.transform; } }
		public override string name { get { return m_gameObject.name; } set { m_gameObject.name = value; } }
		public string tag { get { return m_gameObject.tag; } set { m_gameObject.tag = value; } }

		public T GetComponent<T>() where T : class { return m_gameObject.GetComponent<T>(); }
		public Component GetComponent(Type type) { return m_gameObject.GetComponent(type); }
		public Component GetComponent(string type) { return m_gameObject.GetComponent(type); }
		public T[] GetComponents<T>() where T : class { return m_gameObject.GetComponents<T>(); }
		public Component[] GetComponents(Type type) { return m_gameObject.GetComponents(type); }
		public T GetComponentInChildren<T>() where T : class { return (T)(object)GetComponentInChildren(typeof(T)); }
		public Component GetComponentInChildren(Type type)
		{
			Component[] all = GetComponentsInChildren(type, false);
			return all.Length > 0 ? all[0] : null;
		}
		public T[] GetComponentsInChildren<T>() where T : class { return GetComponentsInChildren<T>(false); }
		public T[] GetComponentsInChildren<T>(bool includeInactive) where T : class
		{
			return Array.ConvertAll(GetComponentsInChildren(typeof(T), includeInactive), c => c as T);
		}
		public Component[] GetComponentsInChildren(Type type) { return GetComponentsInChildren(type, false); }
		public Component[] GetComponentsInChildren(Type type, bool includeInactive)
		{
			System.Collections.Generic.List<Component> found = new System.Collections.Generic.List<Component>();
			Collect(transform, type, includeInactive, found);
			return found.ToArray();
		}
		static void Collect(Transform t, Type type, bool includeInactive, System.Collections.Generic.List<Component> found)
		{
			if (!includeInactive && !t.gameObject.activeSelf) return;
			found.AddRange(t.gameObject.GetComponents(type));
			foreach (Transform child in t.children) Collect(child, type, includeInactive, found);
		}

		public void SendMessage(string method) { m_gameObject.SendMessage(method); }
		public void SendMessage(string method, object value) { m_gameObject.SendMessage(method, value); }
		public void SendMessage(string method, SendMessageOptions options) { m_gameObject.SendMessage(method, options); }
		public void SendMessage(string method, object value, SendMessageOptions options) { m_gameObject.SendMessage(method, value, options); }
		public void BroadcastMessage(string method) { m_gameObject.BroadcastMessage(method); }
		public void BroadcastMessage(string method, object value) { m_gameObject.BroadcastMessage(method, value); }
		public void BroadcastMessage(string method, SendMessageOptions options) { m_gameObject.BroadcastMessage(method, options); }
		public void BroadcastMessage(string method, object value, SendMessageOptions options) { m_gameObject.BroadcastMessage(method, value, options); }

		public Renderer renderer { get { return m_gameObject.renderer; } }
		public Camera camera { get { return m_gameObject.camera; } }
		public AudioSource audio { get { return m_gameObject.audio; } }
		public Collider collider { get { return m_gameObject.collider; } }
		public Rigidbody rigidbody { get { return m_gameObject.rigidbody; } }
		public Animation animation { get { return m_gameObject.animation; } }
		public ParticleEmitter particleEmitter { get { return m_gameObject.particleEmitter; } }
		public GUIText guiText { get { return m_gameObject.guiText; } }
	}

	public class Behaviour : Component
	{
		internal bool enabledField = true;
		public bool enabled
		{
			get { return enabledField; }
			set
			{
				if (enabledField == value) return;
				enabledField = value;
				Engine.EnabledChanged(this);
			}
		}
	}

	public class Coroutine
	{
		internal IEnumerator routine;
		internal MonoBehaviour owner;
		internal bool done;
		internal Coroutine waitingOn;
		internal float resumeAt;
		internal int resumeFrame;
		internal string method;
	}

	public class YieldInstruction { }
	public sealed class WaitForSeconds : YieldInstruction
	{
		internal float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool started;

		public static void print(object message) { Debug.Log(message); }

		public void Invoke(string method, float time) { Engine.AddInvoke(this, method, time, -1); }
		public void InvokeRepeating(string method, float time, float repeatRate) { Engine.AddInvoke(this, method, time, repeatRate); }
		public void CancelInvoke() { Engine.CancelInvoke(this, null); }
		public void CancelInvoke(string method) { Engine.CancelInvoke(this, method); }
		public bool IsInvoking() { return Engine.IsInvoking(this, null); }
		public bool IsInvoking(string method) { return Engine.IsInvoking(this, method); }

		public Coroutine StartCoroutine(IEnumerator routine) { return Engine.StartCoroutine(this, routine, null); }
		public Coroutine StartCoroutine(string method) { return StartCoroutine(method, null); }
		public Coroutine StartCoroutine(string method, object value)
		{
			return Engine.StartCoroutine(this, (IEnumerator)Engine.Call(this, method, value), method);
		}
	}
}
