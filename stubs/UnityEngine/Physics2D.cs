// Stand-in for the Unity engine (2D physics): plain, headless.
// Axis-aligned boxes, no rotation, no torque.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public enum RigidbodyType2D { Dynamic, Kinematic, Static }
	public enum ForceMode2D { Force, Impulse }

	public class PhysicsMaterial2D : Object
	{
		public float bounciness;
	}

	public class Rigidbody2D : Component
	{
		RigidbodyType2D type;
		internal Vector2 v, force;
		public float mass = 1f, gravityScale = 1f;
		public bool simulated = true;
		public PhysicsMaterial2D sharedMaterial;

		// A static body has no velocity; kinematic and static ones get no gravity or forces.
		public RigidbodyType2D bodyType { get => type; set { type = value; if (value == RigidbodyType2D.Static) v = force = Vector2.zero; } }
		public bool isKinematic { get => type == RigidbodyType2D.Kinematic; set => bodyType = value ? RigidbodyType2D.Kinematic : RigidbodyType2D.Dynamic; }
		public Vector2 velocity { get => v; set { if (type != RigidbodyType2D.Static) v = value; } }

		// Force: velocity += F/m*dt at the next step; Impulse: velocity += F/m now. No torque.

		public void AddForce(Vector2 f, ForceMode2D mode = ForceMode2D.Force)
		{
			if (type != RigidbodyType2D.Dynamic) return;
			if (mode == ForceMode2D.Impulse) v += f / mass;
			else force += f;
		}

		/// <summary>
		/// The position argument is ignored, so this is the same as AddForce; Unity also applies
		/// the torque from the position's offset to the centre of mass.
		/// </summary>
		public void AddForceAtPosition(Vector2 f, Vector2 position, ForceMode2D mode = ForceMode2D.Force) => AddForce(f, mode);
	}

	public class Collider2D : Behaviour
	{
		public bool isTrigger;
		public Vector2 offset;
		public PhysicsMaterial2D sharedMaterial;

		internal virtual Vector2 Size => Vector2.zero;

		// The body on its object or the nearest parent; none means static.
		public Rigidbody2D attachedRigidbody
		{
			get
			{
				for (var t = transform; t != null; t = t.parentT) if (t.go.GetComponent<Rigidbody2D>() is Rigidbody2D b) return b;
				return null;
			}
		}

		public Bounds bounds
		{
			get
			{
				Vector3 s = transform.lossyScale, p = transform.position;
				var z = Size;
				return new Bounds(new Vector3(p.x + offset.x * s.x, p.y + offset.y * s.y, p.z), new Vector3(z.x * Mathf.Abs(s.x), z.y * Mathf.Abs(s.y), 0));
			}
		}

		internal bool Usable
		{
			get
			{
				if (!on || destroyed || !go.activeInHierarchy || !go.InScene) return false;
				var z = bounds.size;
				var b = attachedRigidbody;
				return z.x > 0 && z.y > 0 && (b == null || b.simulated);
			}
		}

		// Overlapping or touching (within a small tolerance) another collider on those layers.
		public bool IsTouchingLayers(int layerMask = -1) => Physics2D.Touching(this, layerMask);
	}

	public class BoxCollider2D : Collider2D
	{
		public Vector2 size = new Vector2(1, 1);
		internal override Vector2 Size => size;

	}

	// A one-way platform: its object's colliders only stop bodies coming down onto them.
	public class PlatformEffector2D : Behaviour { }

	// normal points from the other collider toward the receiver; collider is the other's.
	public struct ContactPoint2D
	{
		public Vector2 point { get; internal set; }
		public Vector2 normal { get; internal set; }
		public Collider2D collider { get; internal set; }
	}

	// collider, rigidbody and gameObject are the other's; otherCollider, otherRigidbody the receiver's own.
	// relativeVelocity is the other's velocity less the receiver's, as before the push-out.
	public class Collision2D
	{
		public Collider2D collider { get; internal set; }
		public Collider2D otherCollider { get; internal set; }
		public Rigidbody2D rigidbody { get; internal set; }
		public Rigidbody2D otherRigidbody { get; internal set; }
		public Vector2 relativeVelocity { get; internal set; }
		public ContactPoint2D[] contacts { get; internal set; }
		public GameObject gameObject => rigidbody != null ? rigidbody.gameObject : collider.gameObject;
		public Transform transform => gameObject.transform;
	}

	public struct LayerMask
	{
		static string[] names = Defaults();
		int mask;

		public int value { get => mask; set => mask = value; }
		public static implicit operator int(LayerMask m) => m.mask;
		public static implicit operator LayerMask(int v) => new LayerMask { mask = v };

		/// <summary>
		/// Only layers 0 and 5 have names until the host calls SetLayerName, so NameToLayer gives
		/// -1 for Unity's other built-in layers such as Water or Ignore Raycast.
		/// </summary>
		static string[] Defaults() { var n = new string[32]; n[0] = "Default"; n[5] = "UI"; return n; }
		internal static void Clear() => names = Defaults();
		public static void SetLayerName(int layer, string name) => names[layer] = name;
		public static int NameToLayer(string layerName) => System.Array.IndexOf(names, layerName);

		public static int GetMask(params string[] layerNames)
		{
			int m = 0;
			foreach (var n in layerNames) if (NameToLayer(n) >= 0) m |= 1 << NameToLayer(n);
			return m;
		}
	}

	public static class Physics2D
	{
		public static Vector2 gravity = new Vector2(0, -9.81f);
		public const int DefaultRaycastLayers = -5;
		const float Tol = 0.01f;
		static readonly HashSet<long> ignored = new HashSet<long>();
		static Dictionary<long, Contact> contacts = new Dictionary<long, Contact>();
		static List<Shape> live;

		sealed class Contact
		{
			public Collider2D a, b;
			public bool trigger;
			public Vector2 va, vb, n, point;
		}

		sealed class Shape
		{
			public Collider2D c;
			public Rigidbody2D body;
			public bool moving, dynamic, oneWay;
			public float bounce;
			public Vector2 lo, hi;
			public Vector2 Vel => body != null ? body.v : Vector2.zero;
			public void Sync() { var b = c.bounds; lo = b.min; hi = b.max; }

			public Shape(Collider2D col)
			{
				c = col;
				body = col.attachedRigidbody;
				moving = body != null && body.bodyType != RigidbodyType2D.Static;
				dynamic = body != null && body.bodyType == RigidbodyType2D.Dynamic;
				// Any collider sharing an object with an enabled effector is one-way here; Unity
				// applies the effector only to colliders whose usedByEffector is set.
				oneWay = col.GetComponent<PlatformEffector2D>() is PlatformEffector2D e && e.on;
				bounce = (col.sharedMaterial ?? body?.sharedMaterial)?.bounciness ?? 0f;
				Sync();
			}
		}

		static long Key(Object a, Object b)
		{
			long x = a.GetInstanceID(), y = b.GetInstanceID();
			return x < y ? (x << 32) | y : (y << 32) | x;
		}

		static float Overlap(float amin, float amax, float bmin, float bmax) => Mathf.Min(amax, bmax) - Mathf.Max(amin, bmin);

		internal static void Clear()
		{
			ignored.Clear();
			contacts.Clear();
			gravity = new Vector2(0, -9.81f);
		}

		public static void IgnoreCollision(Collider2D collider1, Collider2D collider2, bool ignore = true)
		{
			if (ignore) ignored.Add(Key(collider1, collider2));
			else ignored.Remove(Key(collider1, collider2));
		}

		static IEnumerable<Collider2D> Colliders() => EngineLoop.objects.SelectMany(go => go.components).OfType<Collider2D>().Where(c => c.Usable).ToList();

		public static Collider2D OverlapCircle(Vector2 point, float radius, int layerMask = DefaultRaycastLayers) => OverlapCircleAll(point, radius, layerMask).FirstOrDefault();

		public static Collider2D[] OverlapCircleAll(Vector2 point, float radius, int layerMask = DefaultRaycastLayers) => Colliders().Where(c =>
		{
			var b = c.bounds;
			float dx = point.x - Mathf.Clamp(point.x, b.min.x, b.max.x), dy = point.y - Mathf.Clamp(point.y, b.min.y, b.max.y);
			// The radius is widened by Tol, so a box up to 0.01 outside the circle still counts;
			// Unity tests the exact shapes.
			return (layerMask & (1 << c.go.layer)) != 0 && dx * dx + dy * dy <= (radius + Tol) * (radius + Tol);
		}).ToArray();

		internal static bool Touching(Collider2D self, int layerMask)
		{
			// Worked out from the current bounds when called, so a move made since the last step
			// counts at once; Unity answers from the contacts found in the last simulation step.
			Bounds a = self.bounds;
			var body = self.attachedRigidbody;
			return self.Usable && Colliders().Any(c => c != self && (layerMask & (1 << c.go.layer)) != 0 && (body == null || c.attachedRigidbody != body)
				&& !ignored.Contains(Key(self, c)) && Overlap(a.min.x, a.max.x, c.bounds.min.x, c.bounds.max.x) >= -Tol && Overlap(a.min.y, a.max.y, c.bounds.min.y, c.bounds.max.y) >= -Tol);
		}

		// One step: integrate bodies (in substeps for fast ones), resolve solids, then send messages.
		internal static void Step(float dt)
		{
			var shapes = live = Colliders().Select(c => new Shape(c)).ToList();
			var bodies = EngineLoop.objects.Where(go => go.InScene && go.activeInHierarchy).SelectMany(go => go.components)
				.OfType<Rigidbody2D>().Where(b => b.simulated && b.bodyType != RigidbodyType2D.Static).ToList();
			var pairs = new List<(Shape, Shape)>();
			for (int i = 0; i < shapes.Count; i++)
				for (int j = i + 1; j < shapes.Count; j++)
				{
					Shape a = shapes[i], b = shapes[j];
					if (!a.moving && !b.moving) continue;
					if (a.body != null && ReferenceEquals(a.body, b.body)) continue;
					if (!a.c.isTrigger && !b.c.isTrigger && !a.dynamic && !b.dynamic) continue;
					if (!ignored.Contains(Key(a.c, b.c))) pairs.Add((a, b));
				}
			float move = 0, half = float.MaxValue;
			foreach (var b in bodies) move = Mathf.Max(move, b.v.magnitude * dt);
			foreach (var s in shapes) half = Mathf.Min(half, Mathf.Min(s.hi.x - s.lo.x, s.hi.y - s.lo.y) / 2);
			int n = Mathf.Clamp(Mathf.CeilToInt(move / Mathf.Max(half, 0.001f)), 1, 16);
			float h = dt / n;
			var now = new Dictionary<long, Contact>();
			var prev = new Dictionary<Rigidbody2D, Vector3>();
			for (int k = 0; k < n; k++)
			{
				foreach (var b in bodies)
				{
					var p = b.transform.position;
					prev[b] = p;
					if (b.bodyType == RigidbodyType2D.Dynamic) b.v += (gravity * b.gravityScale + b.force / b.mass) * h;
					b.transform.position = p + (Vector3)(b.v * h);
				}
				foreach (var s in shapes) if (s.moving) s.Sync();
				foreach (var pr in pairs) Check(pr.Item1, pr.Item2, prev, now);
			}
			foreach (var b in bodies) b.force = Vector2.zero;
			foreach (var pr in pairs) Check(pr.Item1, pr.Item2, null, now);
			Dispatch(now);
		}

		static Vector2 Shift(Shape s, Dictionary<Rigidbody2D, Vector3> prev) =>
			prev != null && s.body != null && prev.TryGetValue(s.body, out var p) ? p - s.body.transform.position : Vector3.zero;

		// Records a contact (touching within the tolerance). With prev (the bodies' positions before
		// this substep) a dynamic body that entered a solid is pushed out along the axis it came in
		// by, else the axis of least penetration, and its speed into it reflected times the bounciness.
		static void Check(Shape a, Shape b, Dictionary<Rigidbody2D, Vector3> prev, Dictionary<long, Contact> now)
		{
			float dx = Overlap(a.lo.x, a.hi.x, b.lo.x, b.hi.x), dy = Overlap(a.lo.y, a.hi.y, b.lo.y, b.hi.y);
			if (dx < -Tol || dy < -Tol) return;
			long key = Key(a.c, b.c);
			bool trig = a.c.isTrigger || b.c.isTrigger;
			if (trig && now.ContainsKey(key)) return;
			if (trig) { now[key] = Make(a, b, true, Vector2.zero); return; }
			Vector2 sa = Shift(a, prev), sb = Shift(b, prev), s = sa - sb;
			Vector2 nrm;
			bool alongY = true;
			if (a.oneWay || b.oneWay)
			{
				// Only a body coming down onto the platform's top is stopped.
				bool aTop = b.oneWay;
				Shape top = aTop ? a : b, plat = aTop ? b : a;
				if (top.lo.y + (aTop ? sa : sb).y < plat.hi.y + (aTop ? sb : sa).y - Tol || (top.Vel - plat.Vel).y > 0) return;
				nrm = new Vector2(0, aTop ? 1 : -1);
			}
			else
			{
				float pdx = Overlap(a.lo.x + s.x, a.hi.x + s.x, b.lo.x, b.hi.x), pdy = Overlap(a.lo.y + s.y, a.hi.y + s.y, b.lo.y, b.hi.y);
				alongY = pdx <= 0 && pdy > 0 ? false : pdy <= 0 && pdx > 0 ? true : dy < dx;
				float cx = (a.lo.x + a.hi.x - b.lo.x - b.hi.x) / 2 + s.x, cy = (a.lo.y + a.hi.y - b.lo.y - b.hi.y) / 2 + s.y;
				nrm = alongY ? new Vector2(0, cy >= 0 ? 1 : -1) : new Vector2(cx >= 0 ? 1 : -1, 0);
			}
			if (!now.ContainsKey(key)) now[key] = Make(a, b, false, nrm);
			if (prev == null || dx <= 0 || dy <= 0) return;
			float pen = alongY ? dy : dx;
			if (a.dynamic) a.body.transform.position += (Vector3)(nrm * (b.dynamic ? pen / 2 : pen));
			if (b.dynamic) b.body.transform.position -= (Vector3)(nrm * (a.dynamic ? pen / 2 : pen));
			foreach (var x in live) if (x.body != null && (x.body == a.body || x.body == b.body)) x.Sync();
			float e = Mathf.Max(a.bounce, b.bounce);
			if (a.dynamic) a.body.v = Reflect(a.body.v, nrm, e);
			if (b.dynamic) b.body.v = Reflect(b.body.v, -nrm, e);
		}

		/// <summary>
		/// Only the speed along the normal changes and sliding keeps its full speed: there is no
		/// friction, where Unity's default material slows a body sliding on another.
		/// </summary>
		static Vector2 Reflect(Vector2 v, Vector2 n, float e)
		{
			float d = Vector2.Dot(v, n);
			return d < 0 ? v - n * (d * (1 + e)) : v;
		}

		static Contact Make(Shape a, Shape b, bool trigger, Vector2 n) => new Contact { a = a.c, b = b.c, trigger = trigger, va = a.Vel, vb = b.Vel, n = n };

		// Enter, Stay and Exit by comparing with the last step's contacts.
		static void Dispatch(Dictionary<long, Contact> now)
		{
			var old = contacts;
			contacts = now;
			var list = new List<(Contact, string)>();
			foreach (var kv in now)
			{
				Bounds A = kv.Value.a.bounds, B = kv.Value.b.bounds;
				// One point at the centre of the overlap box; Unity can report two points along a
				// touching edge.
				kv.Value.point = new Vector2((Mathf.Max(A.min.x, B.min.x) + Mathf.Min(A.max.x, B.max.x)) / 2, (Mathf.Max(A.min.y, B.min.y) + Mathf.Min(A.max.y, B.max.y)) / 2);
				list.Add((kv.Value, old.ContainsKey(kv.Key) ? "Stay" : "Enter"));
			}
			foreach (var kv in old) if (!now.ContainsKey(kv.Key)) list.Add((kv.Value, "Exit"));
			foreach (var (c, kind) in list)
			{
				var m = (c.trigger ? "OnTrigger" : "OnCollision") + kind + "2D";
				Notify(c.a, m, c.trigger ? c.b : (object)Hit(c, true));
				Notify(c.b, m, c.trigger ? c.a : (object)Hit(c, false));
			}
		}

		static Collision2D Hit(Contact c, bool forA)
		{
			Collider2D self = forA ? c.a : c.b, other = forA ? c.b : c.a;
			Vector2 rel = forA ? c.vb - c.va : c.va - c.vb;
			Rigidbody2D sb = self.attachedRigidbody, ob = other.attachedRigidbody;
			var point = new ContactPoint2D { point = c.point, normal = forA ? c.n : -c.n, collider = other };
			return new Collision2D { collider = other, otherCollider = self, rigidbody = ob, otherRigidbody = sb, relativeVelocity = rel, contacts = new[] { point } };
		}

		// To the collider's object and to the object of the body it belongs to; disabled scripts too.
		static void Notify(Collider2D self, string message, object arg)
		{
			if (self.destroyed) return;
			Send(self.go, message, arg);
			var body = self.attachedRigidbody;
			if (body != null && !ReferenceEquals(body.go, self.go)) Send(body.go, message, arg);
		}

		static void Send(GameObject go, string message, object arg)
		{
			if (go.destroyed || !go.activeInHierarchy) return;
			foreach (var c in go.components.ToArray())
				if (c is MonoBehaviour mb && !mb.destroyed) Msg.Send(mb, message, arg);
		}
	}
}
