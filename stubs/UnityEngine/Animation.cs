// Stand-in for Unity's legacy Animation as state: clips play for their length at their speed, loop or stop by wrap
// mode, and send their animation events to the object at their times. Nothing moves.
using System.Collections.Generic;

namespace UnityEngine
{
	public enum WrapMode { Default = 0, Once = 1, Loop = 2, PingPong = 4, ClampForever = 8 }

	public class AnimationEvent
	{
		public string functionName;
		public float time;
		public string stringParameter;
	}

	public class AnimationClip : Object
	{
		public float length = 1;
		public WrapMode wrapMode;
		public List<AnimationEvent> events = new List<AnimationEvent>();
	}

	public class AnimationState
	{
		public string name;
		public AnimationClip clip;
		public bool enabled;
		public float speed = 1;
		public float time;
		public int layer;
		public WrapMode wrapMode;
		public float length { get { return clip.length; } }
	}

	internal interface ITicking { void Tick(); }

	public class Animation : Behaviour, ITicking
	{
		// The clips as the inspector lists them; the first plays automatically.
		public List<AnimationClip> clips = new List<AnimationClip>();
		public bool playAutomatically = true;
		public WrapMode wrapMode;
		Dictionary<string, AnimationState> states;
		bool started;

		Dictionary<string, AnimationState> States
		{
			get
			{
				if (states == null)
				{
					states = new Dictionary<string, AnimationState>();
					foreach (AnimationClip c in clips) states[c.name] = new AnimationState { name = c.name, clip = c, wrapMode = c.wrapMode };
				}
				return states;
			}
		}

		public AnimationClip clip { get { return clips.Count > 0 ? clips[0] : null; } }
		public AnimationClip GetClip(string name) { AnimationState s = this[name]; return s != null ? s.clip : null; }
		public AnimationState this[string name] { get { AnimationState s; return States.TryGetValue(name, out s) ? s : null; } }
		public bool isPlaying { get { foreach (AnimationState s in States.Values) if (s.enabled) return true; return false; } }
		public bool IsPlaying(string name) { AnimationState s = this[name]; return s != null && s.enabled; }

		public bool Play() { return clip != null && Play(clip.name); }
		// Plays from the state's time: 0 once stopped or ended, or where a caller set it (a clip played backwards).
		public bool Play(string name)
		{
			AnimationState s = this[name];
			if (s == null) return false;
			// Every other state stops, whatever its layer, unlike Unity, whose default play mode
			// stops only the states in the same layer.
			foreach (AnimationState o in States.Values) if (o != s) { o.enabled = false; o.time = 0; }
			s.enabled = true;
			return true;
		}
		// A clip already playing goes on; another starts.
		public void CrossFade(string name) { if (!IsPlaying(name)) Play(name); }
		/// <summary>
		/// The fade length is ignored and the switch happens at once, unlike Unity, which fades
		/// this clip in and the others out over that many seconds.
		/// </summary>
		public void CrossFade(string name, float fadeLength) { CrossFade(name); }
		public void Blend(string name)
		{
			AnimationState s = this[name];
			if (s != null && !s.enabled) { s.enabled = true; s.time = 0; }
		}
		public void Stop() { foreach (AnimationState s in States.Values) { s.enabled = false; s.time = 0; } }
		public void Stop(string name) { AnimationState s = this[name]; if (s != null) { s.enabled = false; s.time = 0; } }

		void ITicking.Tick()
		{
			if (!started) { started = true; if (playAutomatically && !isPlaying) Play(); }
			foreach (AnimationState s in new List<AnimationState>(States.Values))
			{
				if (!s.enabled) continue;
				float from = s.time;
				s.time += Time.deltaTime * s.speed;
				// Events fire as the time passes them, either way: a clip played backwards ends at 0.
				foreach (AnimationEvent e in s.clip.events)
					if (e.time >= Mathf.Min(from, s.time) && e.time < Mathf.Max(from, s.time))
						gameObject.SendMessage(e.functionName, e.stringParameter, SendMessageOptions.DontRequireReceiver);
				if (s.speed < 0 && s.time <= 0) { s.enabled = false; s.time = 0; continue; }
				if (s.time < s.length) continue;
				WrapMode mode = s.wrapMode != WrapMode.Default ? s.wrapMode : wrapMode;
				// PingPong wraps like Loop here and restarts from 0, unlike Unity, which plays the
				// clip forwards and then backwards.
				if (mode == WrapMode.Loop || mode == WrapMode.PingPong) s.time -= s.length;
				else if (mode == WrapMode.ClampForever) s.time = s.length;
				else { s.enabled = false; s.time = 0; }
			}
		}
	}

	public class TrailRenderer : Renderer { }
	public class SkinnedMeshRenderer : Renderer { }
	public class ParticleEmitter : Component
	{
		public bool enabled { get; set; } = true;
		public bool emit { get; set; } = true;
		public float minEnergy { get; set; }
		public float maxEnergy { get; set; }
		public float minSize { get; set; }
		public float maxSize { get; set; }
		public int particleCount { get; private set; }
		public void Emit() { particleCount++; }
	}

	public class GUIText : Behaviour
	{
		public string text { get; set; } = "";
		public Material material { get; set; } = new Material();
	}

	public class LightmapData
	{
		public Texture2D lightmapFar { get; set; }
	}

	public static class LightmapSettings
	{
		public static LightmapData[] lightmaps { get; set; } = new LightmapData[0];
	}
}
