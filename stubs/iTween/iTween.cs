// Stand-in for iTween (Bob Berkebile's tweening library): each tween is a component on its target that interpolates over
// frames with its ease and sends onupdate (with the value) and oncomplete (with oncompleteparams) by message.
using System.Collections;
using UnityEngine;

public class iTween : MonoBehaviour
{
	/// <summary>
	/// Only these ease types exist here, while iTween also has others such as spring, bounce and
	/// elastic; easeInOutCirc is handled by the default branch of Ease.
	/// </summary>
	public enum EaseType { linear, easeInQuad, easeOutQuad, easeInOutQuad, easeInCubic, easeOutCubic, easeInOutCubic, easeInQuint, easeOutQuint, easeInOutQuint, easeInSine, easeOutSine, easeInOutSine, easeInExpo, easeOutExpo, easeInOutExpo, easeInCirc, easeOutCirc, easeInOutCirc }

	enum Kind { Value, Move, MoveBy, Scale, Fade, ShakePosition, ShakeRotation }

	Kind kind;
	Hashtable args;
	public string tweenName = "";
	float time = 1, delay, elapsed;
	EaseType ease = EaseType.easeOutExpo;
	object from, to;
	Vector3 shakeOrigin;
	bool started;

	public static Hashtable Hash(params object[] args)
	{
		Hashtable h = new Hashtable();
		// With an odd number of arguments the last one is dropped here, unlike iTween, which logs
		// an error and returns null.
		for (int i = 0; i + 1 < args.Length; i += 2) h[((string)args[i]).ToLowerInvariant()] = args[i + 1];
		return h;
	}

	public static void ValueTo(GameObject target, Hashtable args) { Launch(target, args, Kind.Value); }
	public static void MoveTo(GameObject target, Vector3 position, float time) { MoveTo(target, Hash("position", position, "time", time)); }
	public static void MoveTo(GameObject target, Hashtable args) { Launch(target, args, Kind.Move); }
	public static void MoveBy(GameObject target, Hashtable args) { Launch(target, args, Kind.MoveBy); }
	public static void ScaleTo(GameObject target, Hashtable args) { Launch(target, args, Kind.Scale); }
	public static void ScaleFrom(GameObject target, Hashtable args)
	{
		Vector3 end = target.transform.localScale;
		target.transform.localScale = Axes(args, end, "scale");
		args["scale"] = end;
		Launch(target, args, Kind.Scale);
	}
	public static void FadeTo(GameObject target, Hashtable args) { Launch(target, args, Kind.Fade); }
	public static void FadeFrom(GameObject target, float alpha, float time)
	{
		float end = Alpha(target);
		SetAlpha(target, alpha);
		FadeTo(target, Hash("alpha", end, "time", time));
	}
	public static void ShakePosition(GameObject target, Hashtable args) { Launch(target, args, Kind.ShakePosition); }
	public static void ShakeRotation(GameObject target, Hashtable args) { Launch(target, args, Kind.ShakeRotation); }

	public static void Stop(GameObject target) { foreach (iTween t in target.GetComponents<iTween>()) t.Finish(false); }
	public static void StopByName(GameObject target, string name)
	{
		foreach (iTween t in target.GetComponents<iTween>()) if (t.tweenName == name) t.Finish(false);
	}

	static float F(object o) { return System.Convert.ToSingle(o); }
	static float Get(Hashtable args, string key, float def) { return args.Contains(key) ? F(args[key]) : def; }

	// "x"/"y"/"z" (or a Vector3 under key) over a default.
	static Vector3 Axes(Hashtable args, Vector3 def, string key)
	{
		if (args.Contains(key)) return (Vector3)args[key];
		return new Vector3(Get(args, "x", def.x), Get(args, "y", def.y), Get(args, "z", def.z));
	}

	static void Launch(GameObject target, Hashtable args, Kind kind)
	{
		iTween t = target.AddComponent<iTween>();
		t.kind = kind;
		t.args = args;
		// Of the timing keys only time, delay and easetype are read, so iTween's speed and
		// looptype keys have no effect in this stub and every tween runs once over its time.
		t.time = Get(args, "time", 1);
		t.delay = Get(args, "delay", 0);
		if (args.Contains("easetype")) t.ease = args["easetype"] is EaseType ? (EaseType)args["easetype"] : (EaseType)System.Enum.Parse(typeof(EaseType), (string)args["easetype"]);
		if (args.Contains("name")) t.tweenName = (string)args["name"];
	}

	void Begin()
	{
		started = true;
		switch (kind)
		{
			case Kind.Value: from = args["from"]; to = args["to"]; break;
			case Kind.Move: from = transform.position; to = Axes(args, transform.position, "position"); break;
			case Kind.MoveBy: from = transform.position; to = transform.position + Axes(args, Vector3.zero, "amount"); break;
			case Kind.Scale: from = transform.localScale; to = Axes(args, transform.localScale, "scale"); break;
			case Kind.Fade: from = Alpha(gameObject); to = Get(args, "alpha", 0); break;
			case Kind.ShakePosition: shakeOrigin = transform.localPosition; to = Axes(args, Vector3.zero, "amount"); break;
			case Kind.ShakeRotation: shakeOrigin = transform.localEulerAngles; to = Axes(args, Vector3.zero, "amount"); break;
		}
	}

	void Update()
	{
		if (elapsed < delay) { elapsed += Time.deltaTime; if (elapsed < delay) return; elapsed = delay; }
		if (!started) { Begin(); Send("onstart", "onstartparams"); }
		elapsed += Time.deltaTime;
		float t = time <= 0 ? 1 : Mathf.Clamp01((elapsed - delay) / time);
		Apply(t);
		if (t >= 1) Finish(true);
	}

	void Apply(float t)
	{
		float e = Ease(ease, t);
		switch (kind)
		{
			case Kind.Value:
				object v = Lerp(from, to, e);
				if (args.Contains("onupdate")) Target("onupdatetarget").SendMessage((string)args["onupdate"], v, SendMessageOptions.DontRequireReceiver);
				break;
			case Kind.Move:
			case Kind.MoveBy: transform.position = (Vector3)Lerp(from, to, e); break;
			case Kind.Scale: transform.localScale = (Vector3)Lerp(from, to, e); break;
			case Kind.Fade: SetAlpha(gameObject, Mathf.Lerp((float)from, (float)to, e)); break;
			case Kind.ShakePosition:
			case Kind.ShakeRotation:
				Vector3 a = (Vector3)to * (1 - t);
				Vector3 shake = t >= 1 ? Vector3.zero : new Vector3(Random.Range(-a.x, a.x), Random.Range(-a.y, a.y), Random.Range(-a.z, a.z));
				if (kind == Kind.ShakePosition) transform.localPosition = shakeOrigin + shake;
				else transform.localEulerAngles = shakeOrigin + shake;
				break;
		}
		if (kind != Kind.Value && args.Contains("onupdate")) Send("onupdate", "onupdateparams");
	}

	static object Lerp(object a, object b, float t)
	{
		if (a is Vector3) { Vector3 x = (Vector3)a, y = (Vector3)b; return x + (y - x) * t; }
		if (a is Vector2) { Vector2 x = (Vector2)a, y = (Vector2)b; return x + (y - x) * t; }
		if (a is Color) { Color x = (Color)a, y = (Color)b; return x + (y - x) * t; }
		return F(a) + (F(b) - F(a)) * t;
	}

	GameObject Target(string key) { return args.Contains(key) && args[key] is GameObject ? (GameObject)args[key] : gameObject; }

	void Send(string key, string paramsKey)
	{
		if (!args.Contains(key)) return;
		GameObject target = Target(key + "target");
		if (target == null) return;
		target.SendMessage((string)args[key], args.Contains(paramsKey) ? args[paramsKey] : null, SendMessageOptions.DontRequireReceiver);
	}

	void Finish(bool complete)
	{
		if (this == null) return;
		Destroy(this);
		enabled = false;
		if (complete) Send("oncomplete", "oncompleteparams");
	}

	static float Alpha(GameObject go) { return go.renderer != null ? go.renderer.material.color.a : 1; }
	static void SetAlpha(GameObject go, float a)
	{
		foreach (Renderer r in go.GetComponentsInChildren<Renderer>(true)) { Color c = r.material.color; c.a = a; r.material.color = c; }
	}

	static float Ease(EaseType type, float t)
	{
		switch (type)
		{
			case EaseType.linear: return t;
			case EaseType.easeInQuad: return t * t;
			case EaseType.easeOutQuad: return -t * (t - 2);
			case EaseType.easeInOutQuad: return t < 0.5f ? 2 * t * t : -1 + (4 - 2 * t) * t;
			case EaseType.easeInCubic: return t * t * t;
			case EaseType.easeOutCubic: t -= 1; return t * t * t + 1;
			case EaseType.easeInOutCubic: return t < 0.5f ? 4 * t * t * t : (t - 1) * (2 * t - 2) * (2 * t - 2) + 1;
			case EaseType.easeInQuint: return t * t * t * t * t;
			case EaseType.easeOutQuint: t -= 1; return t * t * t * t * t + 1;
			case EaseType.easeInOutQuint: if (t < 0.5f) return 16 * t * t * t * t * t; t -= 1; return 16 * t * t * t * t * t + 1;
			case EaseType.easeInSine: return 1 - Mathf.Cos(t * Mathf.PI / 2);
			case EaseType.easeOutSine: return Mathf.Sin(t * Mathf.PI / 2);
			case EaseType.easeInOutSine: return -0.5f * (Mathf.Cos(Mathf.PI * t) - 1);
			case EaseType.easeInExpo: return t == 0 ? 0 : Mathf.Pow(2, 10 * (t - 1));
			case EaseType.easeOutExpo: return t == 1 ? 1 : 1 - Mathf.Pow(2, -10 * t);
			case EaseType.easeInOutExpo: if (t == 0 || t == 1) return t; return t < 0.5f ? 0.5f * Mathf.Pow(2, 20 * t - 10) : 1 - 0.5f * Mathf.Pow(2, -20 * t + 10);
			case EaseType.easeInCirc: return 1 - Mathf.Sqrt(1 - t * t);
			case EaseType.easeOutCirc: t -= 1; return Mathf.Sqrt(1 - t * t);
			default: return t < 0.5f ? 0.5f * (1 - Mathf.Sqrt(1 - 4 * t * t)) : 0.5f * (Mathf.Sqrt(1 - (2 * t - 2) * (2 * t - 2)) + 1);
		}
	}
}
