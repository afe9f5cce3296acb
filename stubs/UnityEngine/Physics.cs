// Stand-in for Unity's physics as plain geometry: sphere and box colliders (boxes axis-aligned), rigidbodies that own
// the colliders below them, trigger and collision enter/stay/exit each fixed step, Raycast and OverlapSphere with layer masks.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum ForceMode { Force, Acceleration, Impulse, VelocityChange }

	public abstract class Collider : Component
	{
		public bool enabled { get; set; } = true;
		public bool isTrigger { get; set; }
		public Rigidbody attachedRigidbody
		{
			get { for (Transform t = transform; t != null; t = t.parent) { Rigidbody r = t.GetComponent<Rigidbody>(); if (r != null) return r; } return null; }
		}
		public abstract Bounds bounds { get; }
		internal abstract bool Overlaps(Vector3 center, float radius);
		internal abstract bool Raycast(Ray ray, out float distance);
		internal bool Live { get { return enabled && !destroyed && gameObject.activeInHierarchy; } }

		internal static bool Overlap(Collider a, Collider b)
		{
			SphereCollider s = a as SphereCollider ?? b as SphereCollider;
			if (s != null) return (s == a ? b : a).Overlaps(s.worldCenter, s.worldRadius);
			return a.bounds.Intersects(b.bounds);
		}
	}

	public class SphereCollider : Collider
	{
		public Vector3 center { get; set; }
		public float radius { get; set; } = 0.5f;
		internal Vector3 worldCenter { get { return transform.TransformPoint(center); } }
		internal float worldRadius
		{
			get { Vector3 s = transform.lossyScale; return radius * Mathf.Max(Mathf.Abs(s.x), Mathf.Max(Mathf.Abs(s.y), Mathf.Abs(s.z))); }
		}
		public override Bounds bounds { get { return new Bounds(worldCenter, Vector3.one * (2 * worldRadius)); } }
		internal override bool Overlaps(Vector3 c, float r) { return (c - worldCenter).sqrMagnitude <= (r + worldRadius) * (r + worldRadius); }
		internal override bool Raycast(Ray ray, out float distance)
		{
			Vector3 oc = ray.origin - worldCenter;
			float b = Vector3.Dot(oc, ray.direction), c = oc.sqrMagnitude - worldRadius * worldRadius, d = b * b - c;
			distance = -b - Mathf.Sqrt(Mathf.Max(d, 0));
			// An origin inside the sphere counts as a hit at distance 0 here, while Unity's
			// raycasts do not detect colliders that contain the ray origin.
			if (c <= 0) distance = 0;
			return d >= 0 && -b + Mathf.Sqrt(d) >= 0;
		}
	}

	public class BoxCollider : Collider
	{
		public Vector3 center { get; set; }
		public Vector3 size { get; set; } = Vector3.one;
		public override Bounds bounds
		{
			get { Vector3 s = transform.lossyScale; return new Bounds(transform.TransformPoint(center), new Vector3(Mathf.Abs(size.x * s.x), Mathf.Abs(size.y * s.y), Mathf.Abs(size.z * s.z))); }
		}
		internal override bool Overlaps(Vector3 c, float r)
		{
			Bounds b = bounds;
			Vector3 closest = Vector3.Max(b.min, Vector3.Min(b.max, c));
			return (closest - c).sqrMagnitude <= r * r;
		}
		internal override bool Raycast(Ray ray, out float distance)
		{
			Bounds b = bounds;
			// With tmin starting at 0, a ray that starts inside the box hits it at distance 0,
			// while Unity does not detect colliders that contain the ray origin.
			float tmin = 0, tmax = float.MaxValue;
			distance = 0;
			for (int i = 0; i < 3; i++)
			{
				float o = ray.origin[i], d = ray.direction[i], lo = b.min[i], hi = b.max[i];
				if (Mathf.Abs(d) < 1e-8f) { if (o < lo || o > hi) return false; continue; }
				float t1 = (lo - o) / d, t2 = (hi - o) / d;
				if (t1 > t2) { float t = t1; t1 = t2; t2 = t; }
				tmin = Mathf.Max(tmin, t1); tmax = Mathf.Min(tmax, t2);
				if (tmin > tmax) return false;
			}
			distance = tmin;
			return true;
		}
	}

	public class Rigidbody : Component
	{
		public bool isKinematic { get; set; }
		/// <summary>
		/// False by default here, while a Unity Rigidbody starts with gravity on, so in this stub
		/// bodies fall only once a script sets this.
		/// </summary>
		public bool useGravity { get; set; }
		public Vector3 velocity { get; set; }
		public float mass { get; set; } = 1;
		public void AddForce(Vector3 force) { AddForce(force, ForceMode.Force); }
		public void AddForce(Vector3 force, ForceMode mode)
		{
			if (isKinematic) return;
			float dt = mode == ForceMode.Force || mode == ForceMode.Acceleration ? Time.fixedDeltaTime : 1;
			float m = mode == ForceMode.Force || mode == ForceMode.Impulse ? mass : 1;
			velocity += force * (dt / m);
		}
	}

	public struct ContactPoint
	{
		public Vector3 point { get; internal set; }
	}

	public class Collision
	{
		public Collider collider { get; internal set; }
		public GameObject gameObject { get { return collider.gameObject; } }
		public Transform transform { get { return collider.transform; } }
		public Rigidbody rigidbody { get { return collider.attachedRigidbody; } }
		public ContactPoint[] contacts { get; internal set; }
	}

	public struct RaycastHit
	{
		public Vector3 point { get; internal set; }
		public Vector3 normal { get; internal set; }
		public float distance { get; internal set; }
		public Collider collider { get; internal set; }
		public Transform transform { get { return collider != null ? collider.transform : null; } }
		public Rigidbody rigidbody { get { return collider != null ? collider.attachedRigidbody : null; } }
	}

	public static class Physics
	{
		public const int DefaultRaycastLayers = ~(1 << 2);
		public const int IgnoreRaycastLayer = 1 << 2;
		static readonly bool[,] ignored = new bool[32, 32];
		static HashSet<long> touching = new HashSet<long>();
		static readonly Dictionary<long, KeyValuePair<Collider, Collider>> pairs = new Dictionary<long, KeyValuePair<Collider, Collider>>();

		internal static void Reset()
		{
			Array.Clear(ignored, 0, ignored.Length);
			touching.Clear();
			pairs.Clear();
		}

		// The project's layer collision matrix.
		public static void IgnoreLayerCollision(int a, int b) { IgnoreLayerCollision(a, b, true); }
		public static void IgnoreLayerCollision(int a, int b, bool ignore) { ignored[a, b] = ignored[b, a] = ignore; }
		public static bool GetIgnoreLayerCollision(int a, int b) { return ignored[a, b]; }

		static List<Collider> Live()
		{
			List<Collider> list = new List<Collider>();
			foreach (GameObject go in Engine.SceneObjects())
				if (go.activeInHierarchy)
					foreach (Component c in go.components) if (c is Collider && ((Collider)c).enabled && !c.destroyed) list.Add((Collider)c);
			return list;
		}

		static void Move()
		{
			foreach (GameObject go in Engine.SceneObjects())
			{
				Rigidbody r = go.GetComponent<Rigidbody>();
				if (r == null || r.isKinematic || !go.activeInHierarchy) continue;
				if (r.useGravity) r.velocity += new Vector3(0, -9.81f, 0) * Time.fixedDeltaTime;
				go.transform.position += r.velocity * Time.fixedDeltaTime;
			}
		}

		internal static void Step()
		{
			Move();
			List<Collider> all = Live();
			HashSet<long> now = new HashSet<long>();
			// Each collider's body and bounds once a step; bounds that miss rule a pair out before the exact test.
			object[] body = all.ConvertAll(c => (object)c.attachedRigidbody).ToArray();
			bool[] still = Array.ConvertAll(body, r => r == null || ((Rigidbody)r).isKinematic);
			int[] layer = all.ConvertAll(c => c.gameObject.layer).ToArray();
			Bounds[] box = all.ConvertAll(c => c.bounds).ToArray();
			for (int i = 0; i < all.Count; i++)
				for (int j = i + 1; j < all.Count; j++)
				{
					if (body[i] == body[j] || ignored[layer[i], layer[j]] || !box[i].Intersects(box[j])) continue;
					Collider a = all[i], b = all[j];
					bool trigger = a.isTrigger || b.isTrigger;
					if (!trigger && still[i] && still[j] || !Collider.Overlap(a, b)) continue;
					long key = Key(a, b);
					now.Add(key);
					pairs[key] = new KeyValuePair<Collider, Collider>(a, b);
					Notify(a, b, trigger, touching.Contains(key) ? "Stay" : "Enter");
				}
			foreach (long key in touching)
			{
				if (now.Contains(key)) continue;
				KeyValuePair<Collider, Collider> p = pairs[key];
				pairs.Remove(key);
				// Unity sends no exit for an object turned off or destroyed.
				if (p.Key.Live && p.Value.Live) Notify(p.Key, p.Value, p.Key.isTrigger || p.Value.isTrigger, "Exit");
			}
			touching = now;
		}

		static long Key(Collider a, Collider b)
		{
			int x = a.GetInstanceID(), y = b.GetInstanceID();
			return x < y ? ((long)x << 32) | (uint)y : ((long)y << 32) | (uint)x;
		}

		static void Notify(Collider a, Collider b, bool trigger, string phase)
		{
			Send(a, b, trigger, phase);
			Send(b, a, trigger, phase);
		}

		// To the collider's object, and to its rigidbody's object when that is another.
		static void Send(Collider self, Collider other, bool trigger, string phase)
		{
			// The single contact point is the other collider's transform position, not a point on
			// the touching surfaces as in Unity.
			object arg = trigger ? (object)other : new Collision { collider = other, contacts = new[] { new ContactPoint { point = other.transform.position } } };
			string message = (trigger ? "OnTrigger" : "OnCollision") + phase;
			Engine.Send(self.gameObject, message, arg);
			Rigidbody r = self.attachedRigidbody;
			if (r != null && r.gameObject != self.gameObject) Engine.Send(r.gameObject, message, arg);
		}

		public static bool Raycast(Ray ray, out RaycastHit hit, float distance, int layerMask)
		{
			hit = new RaycastHit();
			bool found = false;
			foreach (Collider c in Live())
			{
				float d;
				if ((layerMask & (1 << c.gameObject.layer)) == 0 || !c.Raycast(ray, out d) || d > distance) continue;
				if (found && d >= hit.distance) continue;
				found = true;
				// The normal is the reversed ray direction, not the surface normal that Unity
				// reports; a ray along +x always gets (-1, 0, 0), whatever face it hits.
				hit = new RaycastHit { collider = c, distance = d, point = ray.GetPoint(d), normal = -ray.direction };
			}
			return found;
		}
		public static bool Raycast(Ray ray, out RaycastHit hit, float distance) { return Raycast(ray, out hit, distance, DefaultRaycastLayers); }
		public static bool Raycast(Ray ray, out RaycastHit hit) { return Raycast(ray, out hit, float.PositiveInfinity); }
		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hit, float distance, int layerMask)
		{
			return Raycast(new Ray(origin, direction), out hit, distance, layerMask);
		}

		public static Collider[] OverlapSphere(Vector3 position, float radius) { return OverlapSphere(position, radius, -1); }
		public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask)
		{
			return Live().FindAll(c => (layerMask & (1 << c.gameObject.layer)) != 0 && c.Overlaps(position, radius)).ToArray();
		}
	}
}
