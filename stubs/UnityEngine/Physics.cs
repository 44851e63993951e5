// Stands in for the Unity engine: simple physics for the scripts' bodies, circle and sphere
// colliders, and rays. Written from the scripts' use. Not Unity's code.
using System;
using System.Linq;

namespace UnityEngine
{
	public class Rigidbody : Component
	{
		public Vector3 velocity;
		public float mass = 1f;
	}

	public class Rigidbody2D : Component
	{
		public Vector2 velocity;
		public float mass = 1f;

		// Changes the velocity by the force over the mass.
		public void AddForce(Vector2 force)
		{
			velocity = new Vector2(velocity.x + force.x / mass, velocity.y + force.y / mass);
		}
	}

	public class Collider2D : Component
	{
		public float radius = 0.5f;

		internal bool Overlaps(Collider2D other)
		{
			return Vector3.Distance(Flat(transform.position), Flat(other.transform.position)) < radius + other.radius;
		}

		internal static Vector3 Flat(Vector3 v) { return new Vector3(v.x, v.y, 0f); }
	}

	public class CircleCollider2D : Collider2D
	{
	}

	public class Collider : Component
	{
		public float radius = 0.5f;
	}

	public class SphereCollider : Collider
	{
	}

	public struct LayerMask
	{
		public int value;

		public static implicit operator int(LayerMask mask) { return mask.value; }
		public static implicit operator LayerMask(int value) { return new LayerMask { value = value }; }
	}

	public struct RaycastHit
	{
		public Collider collider;
		public Vector3 point;
		public Transform transform { get { return collider.transform; } }
	}

	public struct RaycastHit2D
	{
		public Collider2D collider;
		public Vector2 point;
		public Transform transform { get { return collider == null ? null : collider.transform; } }
	}

	public static class Physics
	{
		// The nearest sphere on the mask's layers that the ray meets within maxDistance.
		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask)
		{
			hitInfo = new RaycastHit();
			float nearest = maxDistance;
			foreach (Collider c in Colliders<Collider>(layerMask))
			{
				float distance = Distance(origin, direction, c.transform.position, c.radius);
				if (distance >= 0f && distance <= nearest)
				{
					nearest = distance;
					hitInfo = new RaycastHit { collider = c, point = origin + direction.normalized * distance };
				}
			}
			return hitInfo.collider != null;
		}

		internal static T[] Colliders<T>(int layerMask) where T : Component
		{
			return Object.FindObjectsOfType<T>().Where(c => (layerMask & (1 << c.gameObject.layer)) != 0).ToArray();
		}

		// How far along the ray it meets the sphere; -1 for a miss, or for a ray that starts inside.
		internal static float Distance(Vector3 origin, Vector3 direction, Vector3 centre, float radius)
		{
			Vector3 d = direction.normalized;
			Vector3 m = origin - centre;
			float c = m.sqrMagnitude - radius * radius;
			float b = Vector3.Dot(m, d);
			if (d == Vector3.zero || c <= 0f || b > 0f || b * b < c)
				return -1f;
			return -b - MathF.Sqrt(b * b - c);
		}
	}

	public static class Physics2D
	{
		// The nearest circle on the mask's layers that the ray meets within distance.
		public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance = float.PositiveInfinity, int layerMask = -1)
		{
			RaycastHit2D hit = new RaycastHit2D();
			Vector3 d = ((Vector3)direction).normalized;
			float nearest = distance;
			foreach (Collider2D c in Physics.Colliders<Collider2D>(layerMask))
			{
				float along = Physics.Distance(origin, d, Collider2D.Flat(c.transform.position), c.radius);
				if (along >= 0f && along <= nearest)
				{
					nearest = along;
					hit = new RaycastHit2D { collider = c, point = (Vector3)origin + d * along };
				}
			}
			return hit;
		}
	}
}
