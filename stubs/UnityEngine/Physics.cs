// Stand-in for the Unity engine: the plain physics world: fixed-step integration, sphere and box
// contacts (impulse, friction, push-out), collision and trigger messages, raycasts and overlaps
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public static class Physics
	{
		/// <summary>
		/// Friction and bounce use these fixed values for every contact; Unity takes them from the
		/// colliders' physic materials.
		/// </summary>
		const float Skin = 0.01f, Friction = 0.4f, Restitution = 0.2f, BounceSpeed = 2;
		const int DefaultLayers = ~(1 << 2);
		public static Vector3 gravity { get; set; } = new Vector3(0, -9.81f, 0);
		static readonly List<Collider> colliders = new List<Collider>();
		static readonly List<Rigidbody> bodies = new List<Rigidbody>();
		static readonly List<SpringJoint> springs = new List<SpringJoint>();
		static readonly Dictionary<(int, int), Pair> pairs = new Dictionary<(int, int), Pair>();
		static int lastSeq;

		class Pair { public Collider a, b; public bool trigger, isNew, touching; public Vector3 point, impulse; }

		internal static void Register(Collider c, bool on)
		{
			if (on == c.seq > 0)
				return;
			if (on)
				colliders.Add(c);
			else
				colliders.RemoveAt(colliders.FindIndex(x => ReferenceEquals(x, c)));
			c.seq = on ? ++lastSeq : 0;
		}

		internal static void Register(Rigidbody b, bool on) => Set(bodies, b, on);
		internal static void Register(SpringJoint j, bool on) => Set(springs, j, on);

		static void Set<T>(List<T> list, T x, bool on) where T : class
		{
			int i = list.FindIndex(y => ReferenceEquals(y, x));
			if (i >= 0 && !on)
				list.RemoveAt(i);
			else if (i < 0 && on)
				list.Add(x);
		}

		public static void IgnoreCollision(Collider collider1, Collider collider2)
		{
			if (collider1.ignored == null)
				collider1.ignored = new List<Collider>();
			collider1.ignored.Add(collider2);
		}

		static bool Ignored(Collider a, Collider b) =>
			a.ignored != null && a.ignored.Exists(x => ReferenceEquals(x, b)) || b.ignored != null && b.ignored.Exists(x => ReferenceEquals(x, a));

		static bool Live(Collider c)
		{
			c.body = c.FindBody();
			return c.seq > 0 && c.enabled && (!c.body || c.body.detectCollisions);
		}

		static Rigidbody Dyn(Collider c) => c.body && !c.body.isKinematic ? c.body : null;

		internal static void Simulate(float dt)
		{
			foreach (SpringJoint j in springs.ToArray())
				j.Pull();
			List<Collider> live = colliders.FindAll(Live);
			float steps = 1;
			foreach (Rigidbody b in bodies)
			{
				if (b.isKinematic)
					continue;
				b.Integrate(dt);
				// Substeps keep a fast body from passing through a thin one in one step.
				Collider c = b.GetComponent<Collider>();
				Vector3 e = c ? c.bounds.extents : Vector3.one;
				steps = MathF.Max(steps, b.velocity.magnitude * dt / MathF.Max(0.05f, MathF.Min(e.x, MathF.Min(e.y, e.z))));
			}
			int n = (int)MathF.Min(10, MathF.Ceiling(steps));
			foreach (Pair p in pairs.Values)
				p.touching = false;
			for (int s = 0; s < n; s++)
			{
				foreach (Rigidbody b in bodies)
					if (!b.isKinematic)
						b.Move(dt / n);
				Collide(live);
			}

			var events = new List<Pair>();
			foreach (KeyValuePair<(int, int), Pair> kv in new List<KeyValuePair<(int, int), Pair>>(pairs))
			{
				Pair p = kv.Value;
				if (p.touching ? p.isNew : p.trigger && Live(p.a) && Live(p.b))
					events.Add(p);
				p.isNew = false;
				if (!p.touching)
					pairs.Remove(kv.Key);
			}
			foreach (Pair p in events)
			{
				if (p.trigger)
				{
					// Triggers get only Enter and Exit; Unity also sends OnTriggerStay each step
					// while they overlap.
					string message = p.touching ? "OnTriggerEnter" : "OnTriggerExit";
					Send(p.a, message, p.b);
					Send(p.b, message, p.a);
				}
				else
				{
					// Solid contacts send only OnCollisionEnter, once when the pair starts
					// touching, with one contact point whose normal is left unset; Unity also
					// sends OnCollisionStay and OnCollisionExit and fills in contact normals.
					Send(p.a, "OnCollisionEnter", Hit(p.b, p.point, -p.impulse));
					Send(p.b, "OnCollisionEnter", Hit(p.a, p.point, p.impulse));
				}
			}
		}

		static Collision Hit(Collider other, Vector3 point, Vector3 impulse) => new Collision
		{
			collider = other, impactForceSum = impulse,
			contacts = new[] { new ContactPoint { point = point, otherCollider = other } }
		};

		// The message goes to the collider's object and to its rigidbody's object if that is another.
		static void Send(Collider c, string message, object arg)
		{
			GameObject go = c.gameObject;
			if (!go)
				return;
			go.SendMessage(message, arg, SendMessageOptions.DontRequireReceiver);
			if (c.body && c.body.gameObject != go)
				c.body.gameObject.SendMessage(message, arg, SendMessageOptions.DontRequireReceiver);
		}

		static void Collide(List<Collider> live)
		{
			// Only pairs with a rigidbody on at least one side are tested.
			var box = live.ConvertAll(c => c.bounds);
			var moves = live.ConvertAll(c => (bool)c.body);
			var solid = new List<Pair>();
			for (int i = 0; i < live.Count; i++)
				for (int j = 0; moves[i] && j < live.Count; j++)
				{
					Collider a = live[i], b = live[j];
					bool trigger = a.isTrigger || b.isTrigger;
					if (moves[j] && j <= i || ReferenceEquals(a.body, b.body) || !trigger && !Dyn(a) && !Dyn(b)
						|| !Near(box[i], box[j]) || Ignored(a, b) || !Contact(a, b, out _, out float depth, out Vector3 point) || trigger && depth <= 0)
						continue;
					(int, int) key = a.seq < b.seq ? (a.seq, b.seq) : (b.seq, a.seq);
					if (!pairs.TryGetValue(key, out Pair p))
						pairs[key] = p = new Pair { a = a, b = b, trigger = trigger, isNew = true };
					if (!p.touching)
						p.point = point;
					p.touching = true;
					if (!trigger)
						solid.Add(p);
				}
			for (int k = 0; k < 4; k++)
				foreach (Pair p in solid)
					Resolve(p);
		}

		static bool Near(Bounds a, Bounds b)
		{
			Vector3 o = Vector3.Min(a.max, b.max) - Vector3.Max(a.min, b.min);
			return o.x > -Skin && o.y > -Skin && o.z > -Skin;
		}

		// Pushes the pair apart and applies the impulse (with friction) that stops them closing.
		static void Resolve(Pair p)
		{
			if (!Contact(p.a, p.b, out Vector3 n, out float depth, out _) || depth <= 0)
				return;
			Rigidbody A = Dyn(p.a), B = Dyn(p.b);
			float ia = A ? A.InvMass : 0, ib = B ? B.InvMass : 0, sum = ia + ib;
			if (A)
				A.transform.position -= n * (depth * ia / sum);
			if (B)
				B.transform.position += n * (depth * ib / sum);
			Vector3 rv = (B ? B.velocity : Vector3.zero) - (A ? A.velocity : Vector3.zero);
			float vn = Vector3.Dot(rv, n);
			if (vn >= 0)
				return;
			float j = (vn < -BounceSpeed ? 1 + Restitution : 1) * -vn / sum;
			Vector3 t = rv - n * vn;
			float tl = t.magnitude;
			Vector3 imp = n * j - (tl > 1e-6f ? t / tl * MathF.Min(Friction * j, tl / sum) : Vector3.zero);
			if (A)
				A.velocity -= imp * ia;
			if (B)
				B.velocity += imp * ib;
			p.impulse += imp;
		}

		// Contact of two shapes: normal n from a to b, penetration depth (negative: a gap), a point.
		static bool Contact(Collider a, Collider b, out Vector3 n, out float depth, out Vector3 point)
		{
			float ra = a.Sphere(out Vector3 ca), rb = b.Sphere(out Vector3 cb);
			if (ra >= 0 && rb >= 0)
			{
				Vector3 d = cb - ca;
				float len = d.magnitude;
				n = len > 1e-6f ? d / len : Vector3.up;
				depth = ra + rb - len;
				point = ca + n * ra;
			}
			else if (ra >= 0 || rb >= 0)
			{
				SphereBox(ra >= 0 ? ca : cb, MathF.Max(ra, rb), (ra >= 0 ? b : a).Box(), out n, out depth, out point);
				if (ra < 0)
					n = -n;
			}
			else
			{
				Bounds A = a.Box(), B = b.Box();
				Vector3 lo = Vector3.Max(A.min, B.min), hi = Vector3.Min(A.max, B.max), o = hi - lo, dc = B.center - A.center;
				point = (lo + hi) * 0.5f;
				int i = o.x <= o.y && o.x <= o.z ? 0 : o.y <= o.z ? 1 : 2;
				depth = Axis(o, i);
				n = Unit(i, Axis(dc, i) >= 0 ? 1 : -1);
			}
			return depth > -Skin;
		}

		static void SphereBox(Vector3 c, float r, Bounds box, out Vector3 n, out float depth, out Vector3 point)
		{
			Vector3 q = box.ClosestPoint(c), d = q - c;
			float len = d.magnitude;
			point = q;
			if (len > 1e-6f)
			{
				n = d / len;
				depth = r - len;
				return;
			}
			// The centre is inside the box: out through the nearest face.
			Vector3 lo = c - box.min, hi = box.max - c;
			depth = float.MaxValue;
			n = Vector3.zero;
			for (int i = 0; i < 6; i++)
			{
				float m = Axis(i % 2 == 0 ? hi : lo, i / 2);
				if (m < depth)
				{
					depth = m;
					n = Unit(i / 2, i % 2 == 0 ? -1 : 1);
				}
			}
			depth += r;
		}

		static float Axis(Vector3 v, int i) => i == 0 ? v.x : i == 1 ? v.y : v.z;
		static Vector3 Unit(int i, float s) => new Vector3(i == 0 ? s : 0, i == 1 ? s : 0, i == 2 ? s : 0);

		internal static bool RayHit(Collider c, Ray ray, float distance, ref RaycastHit hit)
		{
			Vector3 o = ray.origin, d = ray.direction, n;
			float t, r = c.Sphere(out Vector3 s);
			if (r >= 0)
			{
				Vector3 m = o - s;
				float b = Vector3.Dot(m, d), disc = b * b - m.sqrMagnitude + r * r;
				t = disc < 0 ? -1 : -b - MathF.Sqrt(disc);
				n = (o + d * t - s).normalized;
			}
			else
			{
				Bounds box = c.Box();
				if (!box.IntersectRay(ray, out t))
					return false;
				// The face entered is the one the hit point lies on; it faces against the ray.
				Vector3 q = o + d * t - box.center, e = box.extents;
				Vector3 f = new Vector3(MathF.Abs(MathF.Abs(q.x) - e.x), MathF.Abs(MathF.Abs(q.y) - e.y), MathF.Abs(MathF.Abs(q.z) - e.z));
				int i = f.x <= f.y && f.x <= f.z ? 0 : f.y <= f.z ? 1 : 2;
				n = Unit(i, Axis(d, i) > 0 ? -1 : 1);
			}
			// A ray starting inside a collider does not hit it.
			if (t < 0 || t > distance)
				return false;
			hit = new RaycastHit { point = o + d * t, normal = n, hit = c, dist = t };
			return true;
		}

		public static bool Raycast(Ray ray, float distance, int layerMask) => Raycast(ray, out _, distance, layerMask);

		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float distance, int layerMask)
		{
			hitInfo = new RaycastHit();
			bool found = false;
			foreach (Collider c in colliders)
				if ((layerMask & 1 << c.gameObject.layer) != 0 && Live(c) && RayHit(c, ray, distance, ref hitInfo))
				{
					found = true;
					distance = hitInfo.dist;
				}
			return found;
		}

		/// <summary>
		/// Each collider is tested by the closest point on its bounds, so a sphere or rotated shape
		/// can count as overlapping where Unity, which tests the real shape, would not.
		/// </summary>
		public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask = DefaultLayers) =>
			colliders.FindAll(c => (layerMask & 1 << c.gameObject.layer) != 0 && Live(c)
				&& (c.ClosestPointOnBounds(position) - position).sqrMagnitude <= radius * radius).ToArray();
	}
}
