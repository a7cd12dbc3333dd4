// Part of the plain Unity stand-in (not Unity's code): plain physics. Colliders are world-space boxes (AABBs);
// each frame non-kinematic bodies move by their velocity (2D bodies also fall by gravity), then pairs of enabled
// colliders, at least one with a Rigidbody, whose boxes start to overlap get OnTriggerEnter (a trigger on either
// side) or OnCollisionEnter, and the 2D messages alike. Raycast, OverlapSphere and CircleCastAll query the boxes.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{


	public abstract class Collider : Component
	{
		public bool enabled = true;
		public bool isTrigger;
		public Rigidbody attachedRigidbody { get { return GetComponentInParent<Rigidbody>(); } }
		public abstract Bounds bounds { get; }

		/// <summary>The world box around a local box of this collider's transform.</summary>
		internal Bounds WorldBox(Vector3 center, Vector3 size)
		{
			var box = new Bounds(transform.TransformPoint(center), Vector3.zero);
			for (int i = 0; i < 8; i++)
			{
				var corner = new Vector3((i & 1) == 0 ? -0.5f : 0.5f, (i & 2) == 0 ? -0.5f : 0.5f, (i & 4) == 0 ? -0.5f : 0.5f);
				box.Encapsulate(transform.TransformPoint(center + Vector3.Scale(corner, size)));
			}
			return box;
		}
	}

	public class BoxCollider : Collider
	{
		public Vector3 center;
		public Vector3 size = Vector3.one;
		public override Bounds bounds { get { return WorldBox(center, size); } }
	}

	public class SphereCollider : Collider
	{
		public Vector3 center;
		public float radius = 0.5f;
		public override Bounds bounds { get { return WorldBox(center, Vector3.one * radius * 2); } }
	}

	public class CapsuleCollider : Collider
	{
		public Vector3 center;
		public float radius = 0.5f;
		public float height = 2f;
		public int direction = 1;
		public override Bounds bounds
		{
			get
			{
				float d = radius * 2, length = Mathf.Max(height, d);
				return WorldBox(center, new Vector3(direction == 0 ? length : d, direction == 1 ? length : d, direction == 2 ? length : d));
			}
		}
	}

	public class Rigidbody : Component
	{
		public Vector3 velocity;
		public bool isKinematic;
		/// <summary>
		/// useGravity is never read, so 3D bodies here do not fall; in Unity a non-kinematic body
		/// with useGravity set falls under Physics.gravity.
		/// </summary>
		public bool useGravity = true;
		public float mass = 1f;

		/// <summary>
		/// Velocity changes at once here; in Unity an added force takes effect in the next physics
		/// step, so velocity read right after the call is unchanged.
		/// </summary>
		public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force)
		{
			switch (mode)
			{
				case ForceMode.Force: velocity += force / mass * Physics.fixedStep; break;
				case ForceMode.Acceleration: velocity += force * Physics.fixedStep; break;
				case ForceMode.Impulse: velocity += force / mass; break;
				default: velocity += force; break;
			}
		}

		/// <summary>A force away from the explosion, falling to nothing at its radius; upwardsModifier lowers its centre.</summary>
		public void AddExplosionForce(float explosionForce, Vector3 explosionPosition, float explosionRadius, float upwardsModifier = 0f, ForceMode mode = ForceMode.Force)
		{
			Vector3 center = transform.position;
			Vector3 from = explosionPosition - Vector3.up * upwardsModifier;
			float distance = Vector3.Distance(center, explosionPosition);
			if (explosionRadius > 0 && distance > explosionRadius) return;
			float falloff = explosionRadius > 0 ? 1f - distance / explosionRadius : 1f;
			AddForce((center - from).normalized * explosionForce * falloff, mode);
		}
	}

	public class Collision
	{
		public Collider collider { get; internal set; }
	}

	public struct RaycastHit
	{
		public Collider collider { get; internal set; }
		public Transform transform { get { return collider == null ? null : collider.transform; } }
	}

	public abstract class Collider2D : Component
	{
		public bool enabled = true;
		public bool isTrigger;
		public Vector2 offset;
		public Rigidbody2D attachedRigidbody { get { return GetComponentInParent<Rigidbody2D>(); } }
		public abstract Bounds bounds { get; }
		internal Bounds Box(Vector2 size)
		{
			Vector3 scale = transform.lossyScale;
			return new Bounds(transform.TransformPoint(offset), new Vector3(Mathf.Abs(size.x * scale.x), Mathf.Abs(size.y * scale.y), float.PositiveInfinity));
		}
	}

	public class CircleCollider2D : Collider2D
	{
		public float radius = 0.5f;
		public override Bounds bounds { get { return Box(Vector2.one * radius * 2); } }
	}

	public class BoxCollider2D : Collider2D
	{
		public Vector2 size = Vector2.one;
		public override Bounds bounds { get { return Box(size); } }
	}

	public class Rigidbody2D : Component
	{
		public Vector2 velocity;
		public float angularVelocity;
		public bool isKinematic;
		public float gravityScale = 1f;
		public RigidbodyInterpolation2D interpolation;
		public Vector2 position
		{
			get { return transform.position; }
			set { transform.position = new Vector3(value.x, value.y, transform.position.z); }
		}
	}

	public class Collision2D
	{
		public Collider2D collider { get; internal set; }
		public GameObject gameObject { get { return collider.gameObject; } }
	}

	public struct RaycastHit2D
	{
		public Collider2D collider { get; internal set; }
	}

	public static class Physics
	{
		internal const float fixedStep = 0.02f;
		private static HashSet<(Component, Component)> touching = new HashSet<(Component, Component)>();

		internal static void Reset() { touching.Clear(); }

		private static bool Live(Collider c) { return c.enabled && !c.destroyed && c.gameObject.activeInHierarchy; }
		private static bool Live(Collider2D c) { return c.enabled && !c.destroyed && c.gameObject.activeInHierarchy; }

		internal static void Step(float dt)
		{
			// Bodies are only moved, never stopped or pushed apart on contact, unlike Unity, where
			// non-trigger colliders block each other.
			foreach (Rigidbody rb in World.components.OfType<Rigidbody>().ToList())
				if (!rb.isKinematic && rb.gameObject.activeInHierarchy) rb.transform.position += rb.velocity * dt;
			foreach (Rigidbody2D rb in World.components.OfType<Rigidbody2D>().ToList())
			{
				if (rb.isKinematic || !rb.gameObject.activeInHierarchy) continue;
				rb.velocity += new Vector2(0, -9.81f * rb.gravityScale * dt);
				rb.transform.position += (Vector3)(rb.velocity * dt);
			}

			var now = new HashSet<(Component, Component)>();
			var colliders = World.components.OfType<Collider>().Where(Live).Select(c => (c: c, rb: (Component)c.attachedRigidbody, box: c.bounds)).ToList();
			Pairs(colliders, now, (a, b) =>
			{
				bool trigger = a.isTrigger || b.isTrigger;
				Deliver(a, a.attachedRigidbody, trigger ? "OnTriggerEnter" : "OnCollisionEnter", trigger ? b : (object)new Collision { collider = b });
				Deliver(b, b.attachedRigidbody, trigger ? "OnTriggerEnter" : "OnCollisionEnter", trigger ? a : (object)new Collision { collider = a });
			});
			var colliders2D = World.components.OfType<Collider2D>().Where(Live).Select(c => (c: c, rb: (Component)c.attachedRigidbody, box: c.bounds)).ToList();
			Pairs(colliders2D, now, (a, b) =>
			{
				bool trigger = a.isTrigger || b.isTrigger;
				Deliver(a, a.attachedRigidbody, trigger ? "OnTriggerEnter2D" : "OnCollisionEnter2D", trigger ? b : (object)new Collision2D { collider = b });
				Deliver(b, b.attachedRigidbody, trigger ? "OnTriggerEnter2D" : "OnCollisionEnter2D", trigger ? a : (object)new Collision2D { collider = a });
			});
			// Pairs that keep overlapping or separate send nothing: no Stay or Exit message is
			// ever sent here, unlike Unity.
			touching = now;
		}

		private static void Pairs<T>(List<(T c, Component rb, Bounds box)> list, HashSet<(Component, Component)> now, System.Action<T, T> enter) where T : Component
		{
			var entered = new List<(T, T)>();
			for (int i = 0; i < list.Count; i++)
			{
				if (list[i].rb == null) continue;
				for (int j = 0; j < list.Count; j++)
				{
					if (i == j || (list[j].rb != null && j < i) || list[i].rb == list[j].rb) continue;
					if (!list[i].box.Intersects(list[j].box)) continue;
					var key = list[i].c.GetInstanceID() < list[j].c.GetInstanceID() ? (list[i].c, list[j].c) : (list[j].c, list[i].c);
					if (now.Add(key) && !touching.Contains(key)) entered.Add(((T)key.Item1, (T)key.Item2));
				}
			}
			foreach (var (a, b) in entered) enter(a, b);
		}

		private static void Deliver(Component collider, Component rigidbody, string message, object other)
		{
			Messages.SendToObject(collider.gameObject, message, other);
			if (rigidbody != null && rigidbody.gameObject != collider.gameObject) Messages.SendToObject(rigidbody.gameObject, message, other);
		}

		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity)
		{
			hitInfo = default(RaycastHit);
			float best = maxDistance;
			foreach (Collider c in World.components.OfType<Collider>().Where(Live))
			{
				// A collider holding the ray origin is hit at distance 0 here; Unity's Raycast
				// does not detect colliders the ray starts inside.
				if (IntersectRay(c.bounds, ray, out float distance) && distance <= best)
				{
					best = distance;
					// Only the collider is kept; Unity's RaycastHit also carries point, normal and
					// distance.
					hitInfo = new RaycastHit { collider = c };
				}
			}
			return hitInfo.collider != null;
		}

		/// <summary>Slab test: where the ray enters the box (0 when it starts inside).</summary>
		private static bool IntersectRay(Bounds box, Ray ray, out float distance)
		{
			float near = 0f, far = float.PositiveInfinity;
			float[] o = { ray.origin.x, ray.origin.y, ray.origin.z }, d = { ray.direction.x, ray.direction.y, ray.direction.z };
			float[] min = { box.min.x, box.min.y, box.min.z }, max = { box.max.x, box.max.y, box.max.z };
			for (int i = 0; i < 3; i++)
			{
				if (Mathf.Abs(d[i]) < 1e-8f) { if (o[i] < min[i] || o[i] > max[i]) { distance = 0; return false; } continue; }
				float t1 = (min[i] - o[i]) / d[i], t2 = (max[i] - o[i]) / d[i];
				near = Mathf.Max(near, Mathf.Min(t1, t2));
				far = Mathf.Min(far, Mathf.Max(t1, t2));
			}
			distance = near;
			return near <= far;
		}

		public static Collider[] OverlapSphere(Vector3 position, float radius)
		{
			return World.components.OfType<Collider>().Where(Live)
				.Where(c => Vector3.Distance(c.bounds.ClosestPoint(position), position) <= radius).ToArray();
		}
	}

	public static class Physics2D
	{
		public static RaycastHit2D[] CircleCastAll(Vector2 origin, float radius, Vector2 direction, float distance = float.PositiveInfinity)
		{
			var hits = new List<RaycastHit2D>();
			Vector2 dir = direction.normalized;
			// An infinite distance is cut to 1000 units and the path is sampled in steps, so a
			// collider thinner than a step can be missed; Unity's cast is continuous.
			float length = float.IsInfinity(distance) ? 1000f : distance;
			foreach (Collider2D c in World.components.OfType<Collider2D>().Where(c => c.enabled && !c.destroyed && c.gameObject.activeInHierarchy))
			{
				Bounds box = c.bounds;
				for (float d = 0; d <= length; d += Mathf.Max(radius * 0.5f, 0.01f))
				{
					Vector3 p = origin + dir * d;
					Vector3 closest = box.ClosestPoint(new Vector3(p.x, p.y, box.center.z));
					if (Vector2.Distance(closest, p) > radius) continue;
					hits.Add(new RaycastHit2D { collider = c });
					break;
				}
			}
			return hits.ToArray();
		}
	}
}
