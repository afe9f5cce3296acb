// Stand-in for Unity's player loop: the scene's objects, Awake/OnEnable/Start/FixedUpdate/Update/LateUpdate/OnDisable/OnDestroy
// found by reflection, SendMessage, Invoke, coroutines, Destroy at the end of the frame, and scene loads through the host's builders.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public static class Engine
	{
		// One frame is 20 ms of real time: one fixed step a frame at timeScale 1.
		public const float FrameTime = 0.02f;

		static readonly List<GameObject> scene = new List<GameObject>();
		static readonly Dictionary<string, Action> builders = new Dictionary<string, Action>();
		static readonly List<Component> pending = new List<Component>();
		static readonly List<Object> toDestroy = new List<Object>();
		static readonly List<Invocation> invokes = new List<Invocation>();
		static readonly List<Coroutine> coroutines = new List<Coroutine>();
		static readonly List<KeyValuePair<string, bool>> loads = new List<KeyValuePair<string, bool>>();
		internal static bool IsLoading { get { return loads.Count > 0; } }
		static readonly Dictionary<(Type, string, Type), MethodInfo> methods = new Dictionary<(Type, string, Type), MethodInfo>();
		static int loadingDepth;
		static float fixedAccumulator;
		internal static int buildingAssets;
		internal static bool inFixedStep;

		class Invocation { public MonoBehaviour target; public string method; public float at, repeat; public Action action; }

		// The host registers each scene's builder; Application.LoadLevel calls it.
		public static void RegisterScene(string name, Action builder) { builders[name] = builder; }

		// Objects made inside this block are assets (prefabs): not in the scene, never woken.
		public static T BuildAsset<T>(Func<T> build)
		{
			buildingAssets++;
			try { return build(); }
			finally { buildingAssets--; }
		}

		// Empties the scene and the clock: a fresh start of the game.
		public static void Reset()
		{
			// The old game's objects are gone, as at quitting: destroyed without messages.
			foreach (GameObject go in scene)
			{
				go.destroyed = true;
				foreach (Component c in go.components) c.destroyed = true;
			}
			scene.Clear(); pending.Clear(); toDestroy.Clear(); invokes.Clear(); coroutines.Clear(); loads.Clear(); builders.Clear();
			loadingDepth = 0; fixedAccumulator = 0;
			Time.Reset();
			Input.Reset();
			Physics.Reset();
			Random.Reset();
			Application.loadedLevelName = "";
		}

		public static List<GameObject> SceneObjects() { return new List<GameObject>(scene); }
		internal static void Register(GameObject go) { if (!go.isAsset) scene.Add(go); }
		internal static void Unregister(GameObject go) { scene.Remove(go); }

		internal static List<GameObject> ActiveSubtree(GameObject go)
		{
			List<GameObject> list = new List<GameObject>();
			if (go.activeInHierarchy)
				foreach (Transform t in go.transform.GetComponentsInChildren<Transform>(false)) list.Add(t.gameObject);
			return list;
		}

		internal static void ActivityChanged(List<GameObject> before, List<GameObject> after)
		{
			foreach (GameObject go in before)
				if (!after.Contains(go))
				{
					foreach (Component c in go.components.ToArray())
						if (c is MonoBehaviour && c.awakened && ((Behaviour)c).enabled) Message(c, "OnDisable");
					coroutines.RemoveAll(co => co.owner != null && co.owner.gameObject == go);
				}
			foreach (GameObject go in after)
				if (!before.Contains(go))
					foreach (Component c in go.components.ToArray()) Wake(c);
		}

		static void Wake(Component c)
		{
			if (c.destroyed || !c.gameObject.activeInHierarchy) return;
			if (!c.awakened)
			{
				if (loadingDepth > 0 && pending.Contains(c)) return;
				c.awakened = true;
				Message(c, "Awake");
				if (c.destroyed || !c.gameObject.activeInHierarchy) return;
				if (c is Behaviour && ((Behaviour)c).enabled) Message(c, "OnEnable");
			}
			else if (c is Behaviour && ((Behaviour)c).enabled) Message(c, "OnEnable");
		}

		internal static void ComponentAdded(Component c)
		{
			if (c.gameObject.isAsset) return;
			if (loadingDepth > 0) pending.Add(c);
			else Wake(c);
		}

		internal static void EnabledChanged(Behaviour b)
		{
			if (!b.awakened || !b.gameObject.activeInHierarchy) return;
			Message(b, b.enabled ? "OnEnable" : "OnDisable");
		}

		internal static void DestroyComponent(Component c, bool wasActive)
		{
			if (c.destroyed) return;
			if (c is MonoBehaviour && c.awakened)
			{
				if (wasActive && ((Behaviour)c).enabled) Message(c, "OnDisable");
				Message(c, "OnDestroy");
			}
			coroutines.RemoveAll(co => co.owner == c);
			invokes.RemoveAll(i => i.target == c);
			c.destroyed = true;
		}

		// Objects built inside this block wake (Awake, OnEnable) together when it ends, as a loaded scene or a clone does.
		public static IDisposable Loading()
		{
			loadingDepth++;
			return new EndLoading();
		}
		class EndLoading : IDisposable
		{
			bool done;
			public void Dispose()
			{
				if (done) return;
				done = true;
				if (--loadingDepth > 0) return;
				List<Component> list = new List<Component>(pending);
				pending.Clear();
				foreach (Component c in list) Wake(c);
			}
		}

		internal static void QueueDestroy(Object o) { if (!toDestroy.Contains(o)) toDestroy.Add(o); }
		internal static void After(float seconds, Action action)
		{
			invokes.Add(new Invocation { at = Time.time + seconds, repeat = -1, action = action });
		}

		// Messages
		// The most derived method of that name taking nothing or one argument; with a value, the one its type fits.
		static MethodInfo Find(Type type, string name, object value)
		{
			Type valueType = value == null ? null : value.GetType();
			var key = (type, name, valueType);
			MethodInfo m;
			if (methods.TryGetValue(key, out m)) return m;
			int best = -1;
			for (Type t = type; t != null && m == null && t != typeof(MonoBehaviour); t = t.BaseType)
				foreach (MethodInfo mi in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					ParameterInfo[] ps = mi.GetParameters();
					if (mi.Name != name || ps.Length > 1) continue;
					int score = ps.Length == 0 ? (valueType == null ? 2 : 1) : valueType == null ? 1 : ps[0].ParameterType.IsAssignableFrom(valueType) ? 3 : 0;
					if (score > best) { best = score; m = mi; }
				}
			methods[key] = m;
			return m;
		}

		static object Invoke(MethodInfo m, object target, object value)
		{
			ParameterInfo[] ps = m.GetParameters();
			object[] args = new object[ps.Length];
			if (ps.Length == 1)
				args[0] = value == null && ps[0].ParameterType.IsValueType ? Activator.CreateInstance(ps[0].ParameterType) : value;
			try { return m.Invoke(target, args); }
			catch (TargetInvocationException e)
			{
				Component c = target as Component;
				if (c != null) Debug.LogError(m.DeclaringType.Name + "." + m.Name + " on " + c.gameObject.name + ":");
				Debug.LogException(e.InnerException);
				return null;
			}
			catch (ArgumentException e) { Debug.LogError(m.Name + " can't take " + value + ": " + e.Message); return null; }
		}

		// Calls a message on one component; a coroutine method starts as a coroutine. False when it has no such method.
		static bool Message(Component c, string method, object value = null)
		{
			if (!(c is MonoBehaviour)) return false;
			MethodInfo m = Find(c.GetType(), method, value);
			if (m == null) return false;
			object r = Invoke(m, c, value);
			if (r is IEnumerator) StartCoroutine((MonoBehaviour)c, (IEnumerator)r, method);
			return true;
		}

		internal static object Call(MonoBehaviour mb, string method, object value)
		{
			MethodInfo m = Find(mb.GetType(), method, value);
			if (m == null) throw new MissingMethodException(mb.GetType().Name, method);
			return Invoke(m, mb, value);
		}

		internal static bool Send(GameObject go, string method, object value)
		{
			if (!go.activeInHierarchy) return false;
			bool found = false;
			foreach (Component c in go.components.ToArray()) found |= !c.destroyed && Message(c, method, value);
			return found;
		}

		internal static void Require(bool found, string method, SendMessageOptions options)
		{
			if (!found && options == SendMessageOptions.RequireReceiver) Debug.LogError("SendMessage " + method + " has no receiver!");
		}

		// Invoke
		internal static void AddInvoke(MonoBehaviour mb, string method, float time, float repeat)
		{
			invokes.Add(new Invocation { target = mb, method = method, at = Time.time + time, repeat = repeat });
		}
		internal static void CancelInvoke(MonoBehaviour mb, string method)
		{
			invokes.RemoveAll(i => i.target == mb && (method == null || i.method == method));
		}
		internal static bool IsInvoking(MonoBehaviour mb, string method)
		{
			return invokes.Exists(i => i.target == mb && (method == null || i.method == method));
		}

		static void RunInvokes()
		{
			while (true)
			{
				Invocation next = null;
				foreach (Invocation i in invokes) if (i.at <= Time.time && (next == null || i.at < next.at)) next = i;
				if (next == null) return;
				if (next.repeat > 0) next.at += next.repeat;
				else invokes.Remove(next);
				if (next.action != null) { next.action(); continue; }
				if (next.target == null) { invokes.Remove(next); continue; }
				if (!Message(next.target, next.method))
					Debug.LogError("Trying to Invoke method: " + next.target.GetType().Name + "." + next.method + " couldn't be called.");
			}
		}

		// Coroutines
		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string method)
		{
			Coroutine co = new Coroutine { owner = owner, routine = routine, method = method };
			if (!owner.gameObject.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
				co.done = true;
				return co;
			}
			coroutines.Add(co);
			Step(co);
			return co;
		}

		static void Step(Coroutine co)
		{
			bool more;
			try { more = co.routine.MoveNext(); }
			catch (Exception e) { Debug.LogException(e); more = false; }
			if (!more) { co.done = true; coroutines.Remove(co); return; }
			object y = co.routine.Current;
			co.waitingOn = null;
			co.resumeFrame = Time.frameCount + 1;
			co.resumeAt = 0;
			if (y is WaitForSeconds) co.resumeAt = Time.time + ((WaitForSeconds)y).seconds;
			else if (y is Coroutine) co.waitingOn = (Coroutine)y;
			else if (y is IEnumerator) co.waitingOn = StartCoroutine(co.owner, (IEnumerator)y, null);
		}

		static void RunCoroutines()
		{
			foreach (Coroutine co in coroutines.ToArray())
			{
				if (co.done) continue;
				if (co.owner == null) { coroutines.Remove(co); continue; }
				if (Time.frameCount < co.resumeFrame || Time.time < co.resumeAt) continue;
				if (co.waitingOn != null && !co.waitingOn.done) continue;
				Step(co);
			}
		}

		// The frame
		static void ForEachBehaviour(Action<MonoBehaviour> action)
		{
			foreach (GameObject go in scene.ToArray())
			{
				if (go.destroyed || !go.activeInHierarchy) continue;
				foreach (Component c in go.components.ToArray())
				{
					MonoBehaviour mb = c as MonoBehaviour;
					if (mb != null && !mb.destroyed && mb.awakened && mb.enabled && go.activeInHierarchy) action(mb);
				}
			}
		}

		public static void Frame()
		{
			// Every frame advances the clock by exactly FrameTime (20 ms), whatever real time
			// passed, so the same frames give the same times on each run; Unity measures the real
			// time each frame took.
			Time.Advance(FrameTime);
			ForEachBehaviour(mb => { if (!mb.started) { mb.started = true; Message(mb, "Start"); } });
			fixedAccumulator += Time.deltaTime;
			// Fixed steps a frame are not capped here, unlike Unity's Time.maximumDeltaTime: at
			// timeScale 3 a frame adds 0.06 s and runs three fixed steps, and at timeScale 0 none
			// runs.
			while (Time.fixedDeltaTime > 0 && fixedAccumulator >= Time.fixedDeltaTime - 1e-6f)
			{
				fixedAccumulator -= Time.fixedDeltaTime;
				inFixedStep = true;
				ForEachBehaviour(mb => { if (mb.started) Message(mb, "FixedUpdate"); });
				Physics.Step();
				inFixedStep = false;
			}
			ForEachBehaviour(mb => { if (mb.started) Message(mb, "Update"); });
			foreach (GameObject go in scene.ToArray())
				if (!go.destroyed && go.activeInHierarchy)
					foreach (Component c in go.components.ToArray()) if (c is ITicking && ((Behaviour)c).enabled && !c.destroyed) ((ITicking)c).Tick();
			RunInvokes();
			RunCoroutines();
			ForEachBehaviour(mb => { if (mb.started) Message(mb, "LateUpdate"); });
			Input.EndFrame();
			foreach (Object o in toDestroy.ToArray()) DestroyImmediateChecked(o);
			toDestroy.Clear();
			List<KeyValuePair<string, bool>> now = new List<KeyValuePair<string, bool>>(loads);
			loads.Clear();
			foreach (KeyValuePair<string, bool> l in now) LoadNow(l.Key, l.Value);
		}

		static void DestroyImmediateChecked(Object o) { if (o) o.DestroyNow(); }

		public static void Frames(int n) { for (int i = 0; i < n; i++) Frame(); }
		public static void Seconds(float s) { Frames(Mathf.RoundToInt(s / FrameTime)); }

		// A new single load replaces one asked for earlier in the frame.
		internal static void QueueLoad(string name, bool additive)
		{
			if (!additive) loads.RemoveAll(l => !l.Value);
			loads.Add(new KeyValuePair<string, bool>(name, additive));
		}

		// Loads a scene at once (the host's first scene; Application's loads at the end of the frame).
		public static void LoadNow(string name, bool additive)
		{
			Action build;
			if (!builders.TryGetValue(name, out build))
			{
				Debug.LogError("Level '" + name + "' (-1) couldn't be loaded because it has not been added to the build settings.");
				return;
			}
			if (!additive)
				foreach (GameObject go in scene.ToArray())
					if (!go.destroyed && go.transform.parent == null && !go.keepOnLoad) go.DestroyNow();
			using (Loading()) build();
			if (!additive)
			{
				Application.loadedLevelName = name;
				Time.LevelLoaded();
			}
		}
	}
}
