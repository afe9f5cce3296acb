// The host program: what the Unity player would be. Registers the scenes, starts the game at its first scene and runs typed commands.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using UnityEngine;

namespace GameHost
{
	public static class Program
	{
		// Starts the game at its first scene; --build and --prefs as on the command line.
		public static void Start(string build = null, string prefsFile = null)
		{
			// Everything from a previous run is cleared before anything is built, so calling Start
			// again in the same process begins from an empty world. Without a prefs file the prefs
			// are wiped rather than kept. The project is set up, then every scene is registered,
			// and only then is the first scene loaded.
			Engine.Reset();
			Resources.Clear();
			if (prefsFile != null) PlayerPrefs.Load(prefsFile);
			else PlayerPrefs.DeleteAll();
			Project.Setup(build);
			Scenes.RegisterAll();
			Engine.LoadNow(Scenes.First, false);
		}

		public static int Main(string[] args)
		{
			string build = null, prefs = null;
			// The bound i + 1 < args.Length ignores a flag given last with no value after it, and
			// any other argument is skipped one at a time; for example "--build x --prefs p.txt"
			// gives build "x" and prefs "p.txt".
			for (int i = 0; i + 1 < args.Length; i++)
			{
				if (args[i] == "--build") build = args[++i];
				else if (args[i] == "--prefs") prefs = args[++i];
			}
			Start(build, prefs);
			string line;
			// Commands are read until end of input or "quit". Blank lines and "#" lines are
			// skipped without an echo. Any other line is echoed with "> " before it runs, so the
			// output shows which command printed what. An exception from a command prints only its
			// message, and the loop goes on. Prefs are saved whichever way the loop ends.
			while ((line = Console.ReadLine()) != null)
			{
				line = line.Trim();
				if (line.Length == 0 || line.StartsWith("#")) continue;
				Console.WriteLine("> " + line);
				if (line == "quit") break;
				try { Run(line); }
				catch (Exception e) { Console.WriteLine("error: " + e.Message); }
			}
			PlayerPrefs.Save();
			return 0;
		}

		/// <summary>
		/// The invariant culture makes "0.5" parse the same whatever the machine's locale.
		/// </summary>
		static float F(string s) { return float.Parse(s, CultureInfo.InvariantCulture); }

		public static void Run(string line)
		{
			// The line splits into the command word and the rest. The rest is split again on
			// spaces with empties dropped, so "touch 100  200" gives a = {"100", "200"}. Too few
			// arguments throw, and Main prints the error.
			string[] p = line.Split(new[] { ' ' }, 2);
			string arg = p.Length > 1 ? p[1].Trim() : "";
			string[] a = arg.Split(' ', StringSplitOptions.RemoveEmptyEntries);
			switch (p[0])
			{
				case "frames": Engine.Frames(int.Parse(arg)); break;
				case "seconds": Engine.Seconds(F(arg)); break;
				// A touch presses, lets one frame run, then lifts. A hold also waits its seconds
				// (a[2]) between the frame and the lift.
				case "touch": Press(F(a[0]), F(a[1])); Engine.Frame(); Lift(F(a[0]), F(a[1])); break;
				case "hold": Press(F(a[0]), F(a[1])); Engine.Frame(); Engine.Seconds(F(a[2])); Lift(F(a[0]), F(a[1])); break;
				case "pinch":
					for (int i = 0; i <= 10; i++)
					{
						// Two fingers are placed symmetrically around (480, 320) on 11 frames,
						// their half-distance moving from a[0]/2 to a[1]/2. For example, "pinch
						// 100 300" at i = 5 gives d = (100 + 200 * 5 / 10) / 2 = 100, so the
						// fingers are at x 380 and 580.
						float d = (F(a[0]) + (F(a[1]) - F(a[0])) * i / 10) / 2;
						Input.TouchDown(new Vector2(480 - d, 320), new Vector2(480 + d, 320));
						Engine.Frame();
					}
					Input.TouchUp(); Engine.Frame(); break;
				// The name must be a KeyCode member; Enum.Parse throws otherwise.
				case "key": Input.PressKey((KeyCode)Enum.Parse(typeof(KeyCode), arg)); Engine.Frame(); break;
				case "tap": Tap(arg); Engine.Frame(); break;
				case "show": Console.Write(Show(arg)); break;
				case "prefs": foreach (KeyValuePair<string, object> kv in PlayerPrefs.All()) Console.WriteLine(kv.Key + " = " + kv.Value); break;
				case "scene": Console.Write(SceneText()); break;
				default: Console.WriteLine("unknown command: " + p[0]); break;
			}
		}

		// A finger down: the GUI object under it (by the GUI camera) hears OnPress, as EZGUI's touch on a collider.
		static void Press(float x, float y)
		{
			Input.TouchDown(new Vector2(x, y));
			GameObject gui = GuiUnder(x, y);
			if (gui != null) gui.SendMessage("OnPress", SendMessageOptions.DontRequireReceiver);
		}

		// The finger lifted: the game sees the touch end, then the GUI object under it hears OnTap.
		static void Lift(float x, float y)
		{
			// The object is found while the finger is still down. One frame lets the game see the
			// touch end before OnTap, and a second frame lets OnTap's effects run.
			GameObject gui = GuiUnder(x, y);
			Input.TouchUp();
			Engine.Frame();
			if (gui == null) return;
			gui.SendMessage("OnTap", SendMessageOptions.DontRequireReceiver);
			Engine.Frame();
		}

		static GameObject GuiUnder(float x, float y)
		{
			GameObject gui = GameObject.Find("GUICamera");
			RaycastHit hit;
			// The ray runs from the GUI camera, up to 1000 units, against the GUI layer only.
			// Without a GUICamera object or its camera, nothing is hit.
			if (gui != null && gui.camera != null && Physics.Raycast(gui.camera.ScreenPointToRay(new Vector3(x, y, 0)), out hit, 1000f, 1 << LayerMask.NameToLayer("GUI")))
				return hit.collider.gameObject;
			return null;
		}

		// An object by path from the roots, inactive ones too; "name[N]" is the Nth object of that name (from 0) among the
		// roots or a parent's children.
		public static GameObject Find(string path)
		{
			List<Transform> roots = new List<Transform>();
			// Only parentless objects start the search; Walk descends from them by path part.
			foreach (GameObject root in Engine.SceneObjects())
				if (root.transform.parent == null) roots.Add(root.transform);
			Transform t = Walk(roots, path.TrimStart('/').Split('/'), 0);
			return t != null ? t.gameObject : null;
		}

		static Transform Walk(IEnumerable<Transform> candidates, string[] parts, int depth)
		{
			string name = parts[depth];
			int index = -1, open = name.LastIndexOf('[');
			// "Button[1]" gives name "Button" and index 1. Because open must be above 0, a name
			// that starts with '[' is taken whole.
			if (open > 0 && name.EndsWith("]")) { index = int.Parse(name.Substring(open + 1, name.Length - open - 2)); name = name.Substring(0, open); }
			int seen = 0;
			foreach (Transform t in candidates)
			{
				// With an index, seen counts only same-named candidates, and only the Nth goes on.
				// Without one, each same-named candidate is tried in turn.
				if (t.name != name || (index >= 0 && seen++ != index)) continue;
				if (depth == parts.Length - 1) return t;
				List<Transform> children = new List<Transform>();
				foreach (Transform c in t) children.Add(c);
				Transform found = Walk(children, parts, depth + 1);
				// An indexed match's result is final even when null, while an unindexed search
				// moves on to the next same-named sibling. For example, with two roots named A
				// where only the second has a child B, "A/B" finds it, but "A[0]/B" returns null.
				if (found != null || index >= 0) return found;
			}
			return null;
		}

		public static void Tap(string path)
		{
			GameObject go = Find(path);
			// Each failed check throws ArgumentException, which Main prints as an error line.
			if (go == null) throw new ArgumentException("no object at " + path);
			UIButton button = go.GetComponent<UIButton>();
			if (button == null) throw new ArgumentException("no button at " + path);
			if (!IsShown(go)) throw new ArgumentException("button " + path + " is not shown");
			button.Tap();
		}

		// On screen: active, not moved far behind the camera (the game's way of hiding), in no dismissed panel.
		public static bool IsShown(GameObject go)
		{
			// Any UIPanel on the object or an ancestor that is not Shown hides it.
			if (!go.activeInHierarchy || go.transform.position.z < -1000) return false;
			for (Transform t = go.transform; t != null; t = t.parent)
			{
				UIPanel panel = t.GetComponent<UIPanel>();
				if (panel != null && !panel.Shown) return false;
			}
			return true;
		}

		public static string SceneText()
		{
			// Only root objects are listed, with inactive ones marked.
			string s = "scene: " + Application.loadedLevelName + "\n";
			foreach (GameObject go in Engine.SceneObjects())
				if (go.transform.parent == null) s += "  " + go.name + (go.activeSelf ? "" : " (inactive)") + "\n";
			return s;
		}

		public static string Show(string path)
		{
			GameObject go = Find(path);
			if (go == null) return "no object at " + path + "\n";
			// The first line gives the object's state: active self and in hierarchy, shown, world
			// and screen position, layer and tag. After it come the non-empty texts of its
			// descendants, each by its path below the object.
			string s = go.name + ": active " + go.activeSelf + "/" + go.activeInHierarchy + ", shown " + IsShown(go) + ", position " + go.transform.position
				+ (Camera.main != null ? ", on screen " + Camera.main.WorldToScreenPoint(go.transform.position) : "") + ", layer " + LayerMask.LayerToName(go.layer) + ", tag " + go.tag + "\n";
			foreach (SpriteText t in go.GetComponentsInChildren<SpriteText>(true))
				if (t.Text != "" && t.gameObject != go) s += "  text " + Path(t.transform, go.transform) + ": " + t.Text + "\n";
			foreach (Component c in go.GetComponents<Component>())
			{
				if (c is Transform) continue;
				s += "  " + c.GetType().Name + ":";
				// Public instance fields are listed for every component. Properties are kept only
				// when declared in UnityEngine's assembly, not on MonoBehaviour or its bases, and
				// without index parameters.
				foreach (FieldInfo f in c.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public))
					s += " " + f.Name + "=" + Value(f.GetValue(c));
				// What the stand-ins show as properties: a renderer's state and material, a bar's value, a text.
				foreach (PropertyInfo p in c.GetType().GetProperties(BindingFlags.Instance | BindingFlags.Public))
					if (p.DeclaringType.Assembly == typeof(Component).Assembly && !p.DeclaringType.IsAssignableFrom(typeof(MonoBehaviour)) && p.GetIndexParameters().Length == 0)
						s += " " + p.Name + "=" + Value(p.GetValue(c));
				s += "\n";
			}
			return s;
		}

		static string Path(Transform t, Transform root)
		{
			// A direct child gives just its name; for example, go/Buttons/Button0/Text gives
			// "Buttons/Button0/Text".
			return t == root || t.parent == null ? t.name : (t.parent == root ? "" : Path(t.parent, root) + "/") + t.name;
		}

		static string Value(object v)
		{
			// A destroyed object compares false and shows as "null". Other objects show by name,
			// strings are quoted, and collections show as their type name and count.
			if (v == null || (v is UnityEngine.Object && !(UnityEngine.Object)v)) return "null";
			if (v is UnityEngine.Object) return ((UnityEngine.Object)v).name;
			if (v is string) return "\"" + v + "\"";
			if (v is System.Collections.ICollection) return v.GetType().Name + "[" + ((System.Collections.ICollection)v).Count + "]";
			return v.ToString();
		}
	}
}
