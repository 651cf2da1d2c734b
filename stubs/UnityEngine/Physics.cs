// Stand-in for Unity 3's physics (Collider and its shapes, CharacterController, Rigidbody, WheelCollider, Physics queries): headless, simple shapes, written from the game's callers.
using System;
using System.Collections.Generic;
using UnityEngine.Headless;

namespace UnityEngine
{
	public enum CollisionFlags { None = 0, CollidedSides = 1, CollidedAbove = 2, CollidedBelow = 4 }
	public enum ForceMode { Force = 0, Impulse = 1, VelocityChange = 2, Acceleration = 5 }

	public struct RaycastHit
	{
		public Vector3 point, normal;
		public float distance;
		public Collider collider;
	}

	public class ControllerColliderHit
	{
		public Collider collider;
		public GameObject gameObject => collider != null ? collider.gameObject : null;
	}

	// collider is null for the ground plane (y = 0).
	public class Collision
	{
		public Collider collider;
		public GameObject gameObject => collider != null ? collider.gameObject : null;
	}

	// Base of every collider; shapes override bounds (world AABB) and Ray (entry distance, -1 if missed or the origin is inside).
	public class Collider : Component
	{
		public bool enabled = true;
		public bool isTrigger;

		public Rigidbody attachedRigidbody
		{
			get
			{
				for (Transform t = transform; t != null; t = t.parent)
				{
					var rb = (Rigidbody)t.GetComponent(typeof(Rigidbody));
					if (rb != null) return rb;
				}
				return null;
			}
		}

		public virtual Bounds bounds => new Bounds(transform.position, Vector3.zero);
		internal virtual float Ray(Vector3 o, Vector3 d, out Vector3 n) { Bounds b = bounds; return Physics.Slab(o, d, b.min, b.max, out n); }
		internal virtual bool Solid => true;
	}

	public class BoxCollider : Collider
	{
		public Vector3 center;
		public Vector3 size = Vector3.one;
		public override Bounds bounds => Physics.BoxBounds(transform, center, size);
		internal override float Ray(Vector3 o, Vector3 d, out Vector3 n) => Physics.BoxRay(transform, center, size, o, d, out n);
	}

	public class SphereCollider : Collider
	{
		public Vector3 center;
		public float radius = 0.5f;
		Vector3 C => transform.TransformPoint(center);
		float R => radius * Physics.MaxAbs(transform.lossyScale);
		public override Bounds bounds => new Bounds(C, Vector3.one * (2 * R));
		internal override float Ray(Vector3 o, Vector3 d, out Vector3 n) => Physics.SphereRay(C, R, o, d, out n);
	}

	// Plain wheels on flat ground (no suspension, no slip); not hit by queries or movers. Each fixed step the live wheels of a rigidbody
	// carry it (no gravity), push it along their heading (its forward turned by steerAngle) with motorTorque / radius, turn it about its
	// up axis by its forward speed and the largest steer angle over the wheelbase, and drop its sideways speed; rpm follows that speed.
	public class WheelCollider : Collider
	{
		public Vector3 center;
		public float radius = 0.5f, suspensionDistance = 0.1f;
		public float motorTorque, steerAngle;
		public float rpm { get; private set; }
		public override Bounds bounds => new Bounds(transform.TransformPoint(center), Vector3.one * (2 * radius));
		internal override bool Solid => false;

		internal static void DriveAll(float dt)
		{
			var cars = new Dictionary<Rigidbody, List<WheelCollider>>();
			foreach (WheelCollider w in Registry.Live<WheelCollider>())
			{
				Rigidbody rb = w.attachedRigidbody;
				if (!w.enabled || rb == null || rb.isKinematic) continue;
				if (!cars.TryGetValue(rb, out List<WheelCollider> list)) cars[rb] = list = new List<WheelCollider>();
				list.Add(w);
			}
			foreach (var car in cars)
			{
				Rigidbody rb = car.Key;
				Transform t = rb.transform;
				Vector3 push = Vector3.zero;
				float steer = 0, zmin = float.MaxValue, zmax = float.MinValue;
				foreach (WheelCollider w in car.Value)
				{
					push += t.rotation * Quaternion.AngleAxis(w.steerAngle, Vector3.up) * Vector3.forward * (w.motorTorque / w.radius);
					if (Math.Abs(w.steerAngle) > Math.Abs(steer)) steer = w.steerAngle;
					float z = t.InverseTransformPoint(w.transform.TransformPoint(w.center)).z;
					zmin = Math.Min(zmin, z); zmax = Math.Max(zmax, z);
				}
				if (push != Vector3.zero) rb.AddForce(push);
				float v = Vector3.Dot(rb.velocity, t.forward);
				float yaw = v * dt * (float)Math.Tan(steer * Mathf.Deg2Rad) / Math.Max(1, zmax - zmin) * Mathf.Rad2Deg;
				t.rotation = Quaternion.AngleAxis(yaw, t.up) * t.rotation;
				rb.velocity = t.forward * v;
				rb.onWheels = true;
				foreach (WheelCollider w in car.Value) w.rpm = v / (2 * Mathf.PI * w.radius) * 60;
			}
		}
	}

	// An upright capsule (unscaled height/radius around center) that moves as an AABB: one axis at a time (y, x, z),
	// stopping at non-trigger colliders and at the ground y = 0.
	public class CharacterController : Collider
	{
		public float height = 2, radius = 0.5f;
		public Vector3 center;

		Vector3 C => transform.TransformPoint(center);
		public override Bounds bounds => new Bounds(C, new Vector3(2 * radius, Math.Max(height, 2 * radius), 2 * radius));
		internal override float Ray(Vector3 o, Vector3 d, out Vector3 n)
		{
			Vector3 half = Vector3.up * Math.Max(0, height * 0.5f - radius), c = C;
			return Physics.CapsuleRay(c - half, c + half, radius, o, d, out n);
		}

		const float Skin = 0.01f;

		public CollisionFlags Move(Vector3 motion)
		{
			var obstacles = new List<Collider>();
			var boxes = new List<Bounds>();
			foreach (Collider c in Registry.Live<Collider>())
				if (Physics.Blocks(this, c)) { obstacles.Add(c); boxes.Add(c.bounds); }

			CollisionFlags flags = CollisionFlags.None;
			var hits = new List<ControllerColliderHit>();
			Bounds me = bounds;
			Vector3 done = Vector3.zero;
			foreach (int axis in new[] { 1, 0, 2 })
			{
				float m = Physics.At(motion, axis);
				if (m == 0) continue;
				float lim = m;
				int hit = -1;
				for (int j = 0; j < obstacles.Count; j++)
				{
					Bounds ob = boxes[j];
					if (!Physics.Overlaps(me, ob, axis)) continue;
					if (m > 0)
					{
						float gap = Physics.At(ob.min, axis) - Physics.At(me.max, axis);
						if (gap >= -Skin && gap < lim) { lim = Math.Max(0, gap); hit = j; }
					}
					else
					{
						float gap = Physics.At(ob.max, axis) - Physics.At(me.min, axis);
						if (gap <= Skin && gap > lim) { lim = Math.Min(0, gap); hit = j; }
					}
				}
				bool blocked = hit >= 0;
				if (axis == 1 && m < 0 && me.min.y + lim < 0) { lim = -me.min.y; blocked = true; hit = -1; }
				me.center += Physics.Axis(axis, lim);
				done += Physics.Axis(axis, lim);
				if (!blocked) continue;
				flags |= axis != 1 ? CollisionFlags.CollidedSides : m < 0 ? CollisionFlags.CollidedBelow : CollisionFlags.CollidedAbove;
				if (hit < 0 || hits.Exists(h => h.collider == obstacles[hit])) continue;
				hits.Add(new ControllerColliderHit { collider = obstacles[hit] });
			}
			transform.position = transform.position + done;
			foreach (ControllerColliderHit h in hits) Registry.SendMessage(gameObject, "OnControllerColliderHit", h);
			return flags;
		}
	}

	public class Rigidbody : Component
	{
		public Vector3 velocity, centerOfMass;
		public float mass = 1, drag;
		/// <summary>
		/// freezeRotation and centerOfMass are only stored here. This stub gives bodies no angular
		/// motion at all, while Unity uses both when it rotates a body.
		/// </summary>
		public bool useGravity = true, isKinematic, freezeRotation, detectCollisions = true;
		bool sleeping;
		internal bool onWheels;
		HashSet<object> contacts = new HashSet<object>();
		static readonly object Ground = new object();

		public void AddForce(Vector3 force) => AddForce(force, ForceMode.Force);
		/// <summary>
		/// This stub changes velocity at once: Force adds force times one fixed step over mass, and
		/// Impulse adds force over mass. Unity applies the force during the next physics step, so a
		/// velocity read straight after the call is still the old one there.
		/// </summary>
		public void AddForce(Vector3 force, ForceMode mode)
		{
			float m = mass > 0 ? mass : 1;
			switch (mode)
			{
				case ForceMode.Force: velocity += force * (Physics.FixedDt / m); break;
				case ForceMode.Acceleration: velocity += force * Physics.FixedDt; break;
				case ForceMode.Impulse: velocity += force / m; break;
				default: velocity += force; break;
			}
			sleeping = false;
		}

		public void AddExplosionForce(float explosionForce, Vector3 explosionPosition, float explosionRadius, float upwardsModifier)
		{
			Vector3 p = transform.position;
			float dist = (p - explosionPosition).magnitude;
			if (explosionRadius > 0 && dist > explosionRadius) return;
			float k = explosionRadius > 0 ? 1 - dist / explosionRadius : 1;
			AddForce((p - (explosionPosition - Vector3.up * upwardsModifier)).normalized * (explosionForce * k), ForceMode.Force);
		}

		public void Sleep() { sleeping = true; velocity = Vector3.zero; }
		public void WakeUp() => sleeping = false;

		// Gravity, drag, then a swept move of the union of its colliders' AABBs; the first hit (collider or ground y = 0) stops it.
		// Without detectCollisions only the ground stops it, silently.
		internal void Integrate(float dt)
		{
			bool carried = onWheels;
			onWheels = false;
			if (isKinematic || sleeping) return;
			if (useGravity && !carried) velocity += Physics.gravity * dt;
			if (drag > 0) velocity *= Mathf.Clamp01(1 - drag * dt);
			Vector3 move = velocity * dt;
			if (move.sqrMagnitude == 0) return;

			var own = new List<Collider>();
			var others = new List<Collider>();
			foreach (Collider c in Registry.Live<Collider>())
			{
				if (!c.enabled || c.isTrigger || !c.Solid) continue;
				if (c.attachedRigidbody == this) own.Add(c); else if (detectCollisions) others.Add(c);
			}
			float t = 1;
			object hit = null;
			if (own.Count > 0)
			{
				Bounds b = own[0].bounds;
				foreach (Collider c in own) b.Encapsulate(c.bounds);
				foreach (Collider o in others)
				{
					Rigidbody orb = o.attachedRigidbody;
					if (orb != null && !orb.detectCollisions) continue;
					if (own.Exists(c => Physics.Ignored(c, o))) continue;
					Bounds ob = o.bounds;
					float ti = Physics.Slab(b.center, move, ob.min - b.extents, ob.max + b.extents, out _);
					if (ti >= 0 && ti < t) { t = ti; hit = o; }
				}
				if (move.y < 0 && b.min.y >= -Physics.Skin && b.min.y + move.y * t < 0) { t = Math.Max(0, b.min.y) / -move.y; hit = Ground; }
			}
			float back = hit != null ? Physics.Skin / move.magnitude : 0;
			transform.position = transform.position + move * Math.Max(0, t - back);
			var now = new HashSet<object>();
			if (hit != null) now.Add(hit);
			if (hit != null && !contacts.Contains(hit) && detectCollisions)
			{
				var other = hit as Collider;
				Rigidbody orb = other != null ? other.attachedRigidbody : null;
				// Only OnCollisionEnter is ever sent, once for each new contact. Unlike Unity,
				// this stub sends no OnCollisionStay or OnCollisionExit, and its Collision carries
				// nothing but the collider.
				Registry.SendMessage(gameObject, "OnCollisionEnter", new Collision { collider = other });
				if (other != null)
				{
					var back2 = new Collision { collider = own[0] };
					Registry.SendMessage(other.gameObject, "OnCollisionEnter", back2);
					if (orb != null && orb.gameObject != other.gameObject) Registry.SendMessage(orb.gameObject, "OnCollisionEnter", back2);
				}
			}
			contacts = now;
			// Any hit stops the body dead. This stub has none of the sliding along the surface
			// that Unity's solver gives.
			if (hit != null) velocity = Vector3.zero;
		}
	}

	// Pushes the rigidbody on its object every physics step: force in world space, relativeForce along the body's own axes.
	public class ConstantForce : Behaviour
	{
		public Vector3 force, relativeForce;
	}

	public static class Physics
	{
		public static Vector3 gravity = new Vector3(0, -9.81f, 0);
		internal const int DefaultRaycastLayers = ~(1 << 2);
		internal const float FixedDt = 0.02f, Skin = 0.001f;

		static readonly HashSet<long> ignored = new HashSet<long>();
		static HashSet<(Collider, Collider)> triggerPairs = new HashSet<(Collider, Collider)>();

		// Closest enabled non-trigger collider (on an active object, layer in mask) hit by the ray; colliders holding the origin are skipped.
		// A miss sets hitInfo to an empty hit.
		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
		{
			hitInfo = new RaycastHit();
			Vector3 d = direction.normalized;
			if (d.sqrMagnitude == 0) return false;
			RaycastHit best = new RaycastHit();
			bool found = false;
			foreach (Collider c in Registry.Live<Collider>())
			{
				if (!c.enabled || c.isTrigger || !c.Solid || (layerMask & (1 << c.gameObject.layer)) == 0) continue;
				float t = c.Ray(origin, d, out Vector3 n);
				if (t < 0 || t > maxDistance || (found && t >= best.distance)) continue;
				found = true;
				best = new RaycastHit { point = origin + d * t, normal = n, distance = t, collider = c };
			}
			if (found) hitInfo = best;
			return found;
		}

		// Colliders whose bounds touch the sphere (triggers included).
		public static Collider[] OverlapSphere(Vector3 position, float radius)
		{
			var r = new List<Collider>();
			foreach (Collider c in Registry.Live<Collider>())
			{
				if (!c.enabled || !c.Solid) continue;
				Bounds b = c.bounds;
				Vector3 q = Vector3.Max(b.min, Vector3.Min(b.max, position));
				if ((q - position).sqrMagnitude <= radius * radius) r.Add(c);
			}
			return r.ToArray();
		}

		public static void IgnoreCollision(Collider collider1, Collider collider2, bool ignore)
		{
			if (collider1 == null || collider2 == null) return;
			if (ignore) ignored.Add(Key(collider1, collider2)); else ignored.Remove(Key(collider1, collider2));
		}
		static long Key(Collider a, Collider b)
		{
			int x = a.GetInstanceID(), y = b.GetInstanceID();
			return x < y ? ((long)x << 32) | (uint)y : ((long)y << 32) | (uint)x;
		}
		internal static bool Ignored(Collider a, Collider b) => ignored.Count > 0 && ignored.Contains(Key(a, b));

		// One fixed step (core): wheels, rigidbodies, then trigger enter/stay/exit for pairs with a trigger and a mover (CharacterController or rigidbody).
		internal static void Step(float dt)
		{
			foreach (ConstantForce cf in Registry.Live<ConstantForce>())
			{
				var body = (Rigidbody)cf.GetComponent(typeof(Rigidbody));
				if (cf.enabled && body != null) body.AddForce(cf.force + cf.transform.rotation * cf.relativeForce);
			}
			WheelCollider.DriveAll(dt);
			foreach (Rigidbody rb in Registry.Live<Rigidbody>()) if (rb) rb.Integrate(dt);

			var all = new List<Collider>();
			foreach (Collider c in Registry.Live<Collider>()) if (c.enabled && c.Solid) all.Add(c);
			var boxes = all.ConvertAll(c => c.bounds);
			var movers = all.ConvertAll(c => c is CharacterController || c.attachedRigidbody != null);
			var bodies = all.ConvertAll(c => c.attachedRigidbody);
			var now = new HashSet<(Collider, Collider)>();
			for (int i = 0; i < all.Count; i++)
			{
				if (!all[i].isTrigger) continue;
				for (int j = 0; j < all.Count; j++)
				{
					if (i == j || (all[j].isTrigger && j < i) || !(movers[i] || movers[j])) continue;
					if (all[i].gameObject == all[j].gameObject || (bodies[i] != null && bodies[i] == bodies[j]) || Ignored(all[i], all[j])) continue;
					if (boxes[i].Intersects(boxes[j])) now.Add((all[i], all[j]));
				}
			}
			foreach (var p in now) TriggerMessage(p, triggerPairs.Contains(p) ? "OnTriggerStay" : "OnTriggerEnter");
			foreach (var p in triggerPairs) if (!now.Contains(p) && p.Item1 && p.Item2) TriggerMessage(p, "OnTriggerExit");
			triggerPairs = now;
		}

		static void TriggerMessage((Collider, Collider) p, string method)
		{
			Send(p.Item1, method, p.Item2);
			Send(p.Item2, method, p.Item1);
		}
		static void Send(Collider c, string method, Collider other)
		{
			if (!c) return;
			Registry.SendMessage(c.gameObject, method, other);
			Rigidbody rb = c.attachedRigidbody;
			if (rb != null && rb.gameObject != c.gameObject) Registry.SendMessage(rb.gameObject, method, other);
		}

		// Whether collider c stops the character controller cc.
		internal static bool Blocks(CharacterController cc, Collider c)
		{
			if (c == cc || !c.enabled || c.isTrigger || !c.Solid || Ignored(cc, c)) return false;
			for (Transform t = c.transform; t != null; t = t.parent) if (t == cc.transform) return false;
			Rigidbody rb = c.attachedRigidbody;
			return rb == null || rb.detectCollisions;
		}

		// Strict overlap of two boxes on the two axes other than axis.
		internal static bool Overlaps(Bounds a, Bounds b, int axis)
		{
			for (int k = 0; k < 3; k++)
				if (k != axis && (At(a.min, k) >= At(b.max, k) - 1e-4f || At(a.max, k) <= At(b.min, k) + 1e-4f)) return false;
			return true;
		}

		internal static float At(Vector3 v, int i) => i == 0 ? v.x : i == 1 ? v.y : v.z;
		internal static Vector3 Axis(int i, float s) => i == 0 ? new Vector3(s, 0, 0) : i == 1 ? new Vector3(0, s, 0) : new Vector3(0, 0, s);
		internal static float MaxAbs(Vector3 v) => Math.Max(Math.Abs(v.x), Math.Max(Math.Abs(v.y), Math.Abs(v.z)));

		// Entry parameter t >= 0 of o + t*m into the box [lo, hi]; -1 if missed or if o starts inside. n: the entered face's normal.
		internal static float Slab(Vector3 o, Vector3 m, Vector3 lo, Vector3 hi, out Vector3 n)
		{
			float tin = float.NegativeInfinity, tout = float.PositiveInfinity;
			n = Vector3.zero;
			for (int i = 0; i < 3; i++)
			{
				float oi = At(o, i), mi = At(m, i), l = At(lo, i), h = At(hi, i);
				if (Math.Abs(mi) < 1e-9f) { if (oi <= l || oi >= h) return -1; continue; }
				float t1 = (l - oi) / mi, t2 = (h - oi) / mi;
				if (t1 > t2) { float s = t1; t1 = t2; t2 = s; }
				if (t1 > tin) { tin = t1; n = Axis(i, mi > 0 ? -1 : 1); }
				if (t2 < tout) tout = t2;
			}
			return tin >= 0 && tin <= tout ? tin : -1;
		}

		internal static Bounds BoxBounds(Transform t, Vector3 c, Vector3 s)
		{
			var b = new Bounds(t.TransformPoint(c), Vector3.zero);
			for (int i = 0; i < 8; i++)
				b.Encapsulate(t.TransformPoint(c + Vector3.Scale(s * 0.5f, new Vector3((i & 1) != 0 ? 1 : -1, (i & 2) != 0 ? 1 : -1, (i & 4) != 0 ? 1 : -1))));
			return b;
		}

		// Oriented box: the ray goes to the box's local space, where the parameter t is the same.
		internal static float BoxRay(Transform t, Vector3 c, Vector3 s, Vector3 o, Vector3 d, out Vector3 n)
		{
			Vector3 lo = t.InverseTransformPoint(o);
			float r = Slab(lo, t.InverseTransformPoint(o + d) - lo, c - s * 0.5f, c + s * 0.5f, out n);
			n = (t.rotation * n).normalized;
			return r;
		}

		internal static float SphereRay(Vector3 c, float r, Vector3 o, Vector3 d, out Vector3 n)
		{
			n = Vector3.zero;
			Vector3 oc = o - c;
			float b = Vector3.Dot(oc, d), cc = oc.sqrMagnitude - r * r;
			if (cc < 0) return -1;
			float disc = b * b - cc;
			if (disc < 0) return -1;
			float t = -b - (float)Math.Sqrt(disc);
			if (t < 0) return -1;
			n = (o + d * t - c).normalized;
			return t;
		}

		// The capsule is the union of its body and two end spheres: the first entry is the earliest entry into any of them.
		internal static float CapsuleRay(Vector3 a, Vector3 b, float r, Vector3 o, Vector3 d, out Vector3 n)
		{
			n = Vector3.zero;
			Vector3 ab = b - a;
			float len = ab.magnitude;
			Vector3 u = len > 1e-6f ? ab / len : Vector3.up;
			Vector3 w = o - a;
			if ((w - u * Mathf.Clamp(Vector3.Dot(w, u), 0, len)).sqrMagnitude < r * r) return -1;
			float best = -1;
			Vector3 dp = d - u * Vector3.Dot(d, u), wp = w - u * Vector3.Dot(w, u);
			float A = dp.sqrMagnitude, B = 2 * Vector3.Dot(dp, wp), C = wp.sqrMagnitude - r * r, disc = B * B - 4 * A * C;
			if (A > 1e-9f && disc >= 0)
			{
				float t = (-B - (float)Math.Sqrt(disc)) / (2 * A), s = Vector3.Dot(w + d * t, u);
				if (t >= 0 && s >= 0 && s <= len) best = t;
			}
			foreach (Vector3 e in new[] { a, b })
			{
				float t = SphereRay(e, r, o, d, out _);
				if (t >= 0 && (best < 0 || t < best)) best = t;
			}
			if (best < 0) return -1;
			Vector3 p = o + d * best;
			n = (p - (a + u * Mathf.Clamp(Vector3.Dot(p - a, u), 0, len))).normalized;
			return best;
		}
	}
}
