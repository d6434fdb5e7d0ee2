// Stands in for Unity physics: colliders as axis-aligned boxes, rigidbodies, contacts, raycasts.
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
	[System.Flags]
	public enum RigidbodyConstraints
	{
		FreezePositionX = 2,
		FreezePositionY = 4,
		FreezePositionZ = 8,
		FreezeRotationY = 32,
		FreezeRotationZ = 64,
		FreezeRotation = 112,
		FreezeAll = 126
	}

	public enum ForceMode
	{
		Force = 0,
		Impulse = 1
	}

	public class Rigidbody : Component
	{
		public Vector3 velocity { get; set; }
		public float mass { get; set; } = 1f;
		public bool useGravity { get; set; } = true;
		public bool isKinematic { get; set; }
		public RigidbodyConstraints constraints { get; set; }

		public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force)
		{
			// The velocity changes at once here, whereas Unity applies an added force only at its
			// next physics step, so velocity read straight after the call there still shows the
			// old value.
			velocity += mode == ForceMode.Impulse ? force / mass : force / mass * Time.fixedDeltaTime;
		}
	}

	public abstract class Collider : Component
	{
		public bool enabled { get; set; } = true;
		public bool isTrigger { get; set; }

		/// <summary>
		/// The bounds here ignore the transform's rotation, unlike Unity's, which enclose the
		/// rotated collider.
		/// </summary>
		public abstract Bounds bounds { get; }

		public Rigidbody attachedRigidbody
		{
			get
			{
				for (Transform t = transform; t != null; t = t.parent)
				{
					Rigidbody body = t.GetComponent<Rigidbody>();
					if (body)
					{
						return body;
					}
				}
				return null;
			}
		}

		// The world position of a local offset, ignoring rotation.
		internal Vector3 WorldCenter(Vector3 center)
		{
			return transform.position + Vector3.Scale(center, AbsScale());
		}

		internal Vector3 AbsScale()
		{
			Vector3 s = transform.lossyScale;
			return new Vector3(Mathf.Abs(s.x), Mathf.Abs(s.y), Mathf.Abs(s.z));
		}
	}

	public class BoxCollider : Collider
	{
		public Vector3 center { get; set; }
		public Vector3 size { get; set; } = Vector3.one;

		public override Bounds bounds
		{
			get { return new Bounds(WorldCenter(center), Vector3.Scale(size, AbsScale())); }
		}
	}

	public class SphereCollider : Collider
	{
		public Vector3 center { get; set; }
		public float radius { get; set; } = 0.5f;

		public override Bounds bounds
		{
			get
			{
				Vector3 s = AbsScale();
				float r = radius * Mathf.Max(s.x, Mathf.Max(s.y, s.z));
				return new Bounds(WorldCenter(center), Vector3.one * (2f * r));
			}
		}
	}

	// Always upright (Unity's direction 1, the Y axis).
	public class CapsuleCollider : Collider
	{
		public Vector3 center { get; set; }
		public float radius { get; set; } = 0.5f;
		public float height { get; set; } = 2f;

		public override Bounds bounds
		{
			get
			{
				Vector3 s = AbsScale();
				float r = radius * Mathf.Max(s.x, s.z);
				float h = Mathf.Max(height * s.y, 2f * r);
				return new Bounds(WorldCenter(center), new Vector3(2f * r, h, 2f * r));
			}
		}
	}

	public class Collision
	{
		public Collider collider { get; internal set; }
		public GameObject gameObject { get { return collider.gameObject; } }
	}

	public struct RaycastHit
	{
		public Vector3 point { get; set; }
		public Vector3 normal { get; set; }
		public float distance { get; set; }
		public Collider collider { get; set; }
		/// <summary>
		/// Unity gives the attached rigidbody's transform when there is one, but this stub always
		/// gives the collider's own.
		/// </summary>
		public Transform transform { get { return collider != null ? collider.transform : null; } }
	}

	public static class Physics
	{
		public const int DefaultRaycastLayers = ~4;
		public const int AllLayers = ~0;

		public static Vector3 gravity { get; set; } = new Vector3(0f, -9.81f, 0f);

		// Pairs that met at the last step, with whether they met as a trigger.
		static Dictionary<Pair, bool> contacts = new Dictionary<Pair, bool>();

		struct Pair : System.IEquatable<Pair>
		{
			public Collider a;
			public Collider b;

			public bool Equals(Pair o)
			{
				return (ReferenceEquals(a, o.a) && ReferenceEquals(b, o.b)) || (ReferenceEquals(a, o.b) && ReferenceEquals(b, o.a));
			}

			public override int GetHashCode()
			{
				return RuntimeHelpers.GetHashCode(a) ^ RuntimeHelpers.GetHashCode(b);
			}
		}

		internal static void Reset()
		{
			contacts.Clear();
		}

		internal static void Step(float dt)
		{
			List<Collider> colliders = Engine.Live<Collider>().FindAll(c => c.enabled);
			Dictionary<Collider, Rigidbody> bodyOf = new Dictionary<Collider, Rigidbody>(ReferenceEqualityComparer.Instance);
			foreach (Collider c in colliders)
			{
				bodyOf[c] = c.attachedRigidbody;
			}
			foreach (Rigidbody body in Engine.Live<Rigidbody>())
			{
				if (!body.isKinematic)
				{
					Move(body, dt, colliders, bodyOf);
				}
			}
			Contacts(colliders, bodyOf);
		}

		/// <summary>
		/// Unlike Unity, nothing stops a body that moves sideways into a solid: the only response
		/// is landing on tops while falling, and there is no rotation, drag or bounce.
		/// </summary>
		static void Move(Rigidbody body, float dt, List<Collider> colliders, Dictionary<Collider, Rigidbody> bodyOf)
		{
			Vector3 v = body.velocity;
			if (body.useGravity)
			{
				v += gravity * dt;
			}
			RigidbodyConstraints frozen = body.constraints;
			if ((frozen & RigidbodyConstraints.FreezePositionX) != 0)
			{
				v.x = 0f;
			}
			if ((frozen & RigidbodyConstraints.FreezePositionY) != 0)
			{
				v.y = 0f;
			}
			if ((frozen & RigidbodyConstraints.FreezePositionZ) != 0)
			{
				v.z = 0f;
			}
			Vector3 move = v * dt;
			Transform t = body.transform;
			if (body.useGravity && move.y < 0f)
			{
				// The body's own solid colliders, as one box.
				bool has = false;
				Vector3 min = Vector3.zero;
				Vector3 max = Vector3.zero;
				foreach (Collider c in colliders)
				{
					if (!c.isTrigger && ReferenceEquals(bodyOf[c], body))
					{
						Bounds b = c.bounds;
						min = has ? Vector3.Min(min, b.min) : b.min;
						max = has ? Vector3.Max(max, b.max) : b.max;
						has = true;
					}
				}
				// It comes to rest on the highest top it would pass down through, and steps up onto a
				// top a little above its bottom, as a capsule rides over a low ledge.
				float floor = float.NegativeInfinity;
				for (int i = 0; has && i < colliders.Count; i++)
				{
					Collider c = colliders[i];
					if (c.isTrigger || IsUnder(c.transform, t) || IsUnder(t, c.transform))
					{
						continue;
					}
					Bounds b = c.bounds;
					float top = b.max.y;
					bool over = min.x + move.x < b.max.x && max.x + move.x > b.min.x
						&& min.z + move.z < b.max.z && max.z + move.z > b.min.z;
					if (over && min.y >= top - 0.2f && min.y + move.y < top && top > floor)
					{
						floor = top;
					}
				}
				if (floor > float.NegativeInfinity)
				{
					move.y = floor - min.y;
					v.y = 0f;
					// Ground friction (Unity's default 0.6) slows what slides on the top it rests on.
					float slide = Mathf.Sqrt(v.x * v.x + v.z * v.z);
					float keep = slide > 0f ? Mathf.Max(0f, 1f - 0.6f * -gravity.y * dt / slide) : 0f;
					v.x *= keep;
					v.z *= keep;
				}
			}
			body.velocity = v;
			t.position += move;
		}

		static bool IsUnder(Transform child, Transform ancestor)
		{
			for (Transform p = child; p != null; p = p.parent)
			{
				if (p == ancestor)
				{
					return true;
				}
			}
			return false;
		}

		// Touching within 0.01 counts as meeting.
		static bool Meet(Bounds a, Bounds b)
		{
			const float margin = 0.01f;
			return a.min.x <= b.max.x + margin && b.min.x <= a.max.x + margin
				&& a.min.y <= b.max.y + margin && b.min.y <= a.max.y + margin
				&& a.min.z <= b.max.z + margin && b.min.z <= a.max.z + margin;
		}

		/// <summary>
		/// Unlike Unity, pairs meet here even with no rigidbody on either side, and a collision
		/// that lasts sends no OnCollisionStay.
		/// </summary>
		static void Contacts(List<Collider> colliders, Dictionary<Collider, Rigidbody> bodyOf)
		{
			Dictionary<Pair, bool> now = new Dictionary<Pair, bool>();
			Bounds[] bounds = colliders.ConvertAll(c => c.bounds).ToArray();
			for (int i = 0; i < colliders.Count; i++)
			{
				for (int j = i + 1; j < colliders.Count; j++)
				{
					Collider a = colliders[i];
					Collider b = colliders[j];
					Rigidbody ra = bodyOf[a];
					Rigidbody rb = bodyOf[b];
					// Colliders of one body never touch each other, as in Unity.
					if (a.gameObject == b.gameObject || ReferenceEquals(ra, rb))
					{
						continue;
					}
					if (Meet(bounds[i], bounds[j]))
					{
						now[new Pair { a = a, b = b }] = a.isTrigger || b.isTrigger;
					}
				}
			}
			Dictionary<Pair, bool> before = contacts;
			contacts = now;
			foreach (KeyValuePair<Pair, bool> old in before)
			{
				bool trigger;
				if (!now.TryGetValue(old.Key, out trigger) || trigger != old.Value)
				{
					Send(old.Key, old.Value ? "OnTriggerExit" : "OnCollisionExit", old.Value);
				}
			}
			foreach (KeyValuePair<Pair, bool> pair in now)
			{
				bool trigger;
				bool stays = before.TryGetValue(pair.Key, out trigger) && trigger == pair.Value;
				if (pair.Value)
				{
					Send(pair.Key, stays ? "OnTriggerStay" : "OnTriggerEnter", true);
				}
				else if (!stays)
				{
					Send(pair.Key, "OnCollisionEnter", false);
				}
			}
		}

		// A destroyed side gets nothing; the other side still hears of it.
		static void Send(Pair pair, string message, bool trigger)
		{
			if (pair.a != null)
			{
				pair.a.gameObject.SendMessage(message, trigger ? (object)pair.b : new Collision { collider = pair.b });
			}
			if (pair.b != null)
			{
				pair.b.gameObject.SendMessage(message, trigger ? (object)pair.a : new Collision { collider = pair.a });
			}
		}

		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo)
		{
			return Raycast(origin, direction, out hitInfo, Mathf.Infinity, DefaultRaycastLayers);
		}

		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask)
		{
			return Raycast(ray.origin, ray.direction, out hitInfo, maxDistance, layerMask);
		}

		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask)
		{
			hitInfo = new RaycastHit();
			Vector3 d = direction.normalized;
			bool found = false;
			foreach (Collider c in Engine.Live<Collider>())
			{
				// Triggers are always skipped here, whereas Unity hits them by default unless
				// queriesHitTriggers is off.
				if (!c.enabled || c.isTrigger || (layerMask & (1 << c.gameObject.layer)) == 0)
				{
					continue;
				}
				float distance;
				Vector3 normal;
				// Every collider is cast as its bounding box, so a sphere or capsule is hit at its
				// box's faces, unlike in Unity.
				if (Cast(c.bounds, origin, d, out distance, out normal) && distance <= maxDistance && (!found || distance < hitInfo.distance))
				{
					hitInfo = new RaycastHit { point = origin + d * distance, normal = normal, distance = distance, collider = c };
					found = true;
				}
			}
			return found;
		}

		// Where a ray from outside the box enters it (slab method), and the face it enters by.
		static bool Cast(Bounds box, Vector3 origin, Vector3 d, out float distance, out Vector3 normal)
		{
			float[] o = { origin.x, origin.y, origin.z };
			float[] dir = { d.x, d.y, d.z };
			float[] min = { box.min.x, box.min.y, box.min.z };
			float[] max = { box.max.x, box.max.y, box.max.z };
			float near = float.NegativeInfinity;
			float far = float.PositiveInfinity;
			int face = 0;
			for (int axis = 0; axis < 3; axis++)
			{
				if (dir[axis] == 0f)
				{
					if (o[axis] < min[axis] || o[axis] > max[axis])
					{
						near = float.PositiveInfinity;
					}
					continue;
				}
				float t1 = (min[axis] - o[axis]) / dir[axis];
				float t2 = (max[axis] - o[axis]) / dir[axis];
				if (Mathf.Min(t1, t2) > near)
				{
					near = Mathf.Min(t1, t2);
					face = axis;
				}
				far = Mathf.Min(far, Mathf.Max(t1, t2));
			}
			float[] n = { 0f, 0f, 0f };
			n[face] = dir[face] > 0f ? -1f : 1f;
			normal = new Vector3(n[0], n[1], n[2]);
			distance = near;
			return near <= far && near >= 0f && !float.IsInfinity(near);
		}

		public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask = AllLayers)
		{
			List<Collider> found = new List<Collider>();
			foreach (Collider c in Engine.Live<Collider>())
			{
				if (!c.enabled || (layerMask & (1 << c.gameObject.layer)) == 0)
				{
					continue;
				}
				// The overlap is also tested against the box bounds, whereas Unity tests the
				// collider's own shape.
				Bounds b = c.bounds;
				Vector3 closest = Vector3.Max(b.min, Vector3.Min(b.max, position));
				if ((closest - position).sqrMagnitude <= radius * radius)
				{
					found.Add(c);
				}
			}
			return found.ToArray();
		}
	}
}
