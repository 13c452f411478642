// Stand-in for UnityEngine's Collider (engine not available here): world-space shape queries.
using System;

namespace UnityEngine
{
	public class Collider : Component
	{
		[SerializeField] bool m_Enabled = true;
		[SerializeField] bool m_IsTrigger;

		static Collider()
		{
			PlayerLoop.fixedUpdateHooks += Physics.StepTriggers;
			PlayerLoop.resetHooks += Physics.ResetState;
		}

		public bool enabled { get { return m_Enabled; } set { m_Enabled = value; } }
		public bool isTrigger { get { return m_IsTrigger; } set { m_IsTrigger = value; } }

		public Rigidbody attachedRigidbody
		{
			get
			{
				for (Transform t = transform; t != null; t = t.parent)
				{
					Rigidbody rb = t.GetComponent<Rigidbody>();
					if (rb != null)
						return rb;
				}
				return null;
			}
		}

		// World-space axis-aligned box around the shape.
		public Bounds bounds { get { return WorldBounds(); } }

		public Vector3 ClosestPointOnBounds(Vector3 position) { return bounds.ClosestPoint(position); }

		public bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
		{
			hitInfo = new RaycastHit();
			float distance;
			Vector3 normal;
			if (!RaycastShape(ray, maxDistance, out distance, out normal))
				return false;
			hitInfo.point = ray.GetPoint(distance);
			hitInfo.normal = normal;
			hitInfo.distance = distance;
			hitInfo.m_Collider = this;
			return true;
		}

		// Shape hooks; a plain Collider (e.g. a mesh) has no shape here.
		internal virtual Bounds WorldBounds() { return new Bounds(transform.position, Vector3.zero); }

		internal virtual bool RaycastShape(Ray ray, float maxDistance, out float distance, out Vector3 normal)
		{
			distance = 0f;
			normal = Vector3.zero;
			return false;
		}

		internal virtual Vector3 ClosestPoint(Vector3 position) { return ClosestPointOnBounds(position); }

		// Length of each local axis in world space (lossy scale).
		internal static Vector3 AxisScale(Matrix4x4 m)
		{
			return new Vector3(((Vector3)m.GetColumn(0)).magnitude, ((Vector3)m.GetColumn(1)).magnitude, ((Vector3)m.GetColumn(2)).magnitude);
		}

		// Entry distance of a ray into a sphere; false when missed or when the origin is inside (as Unity).
		internal static bool RaySphere(Ray ray, Vector3 c, float r, out float t)
		{
			Vector3 m = ray.origin - c;
			float b = Vector3.Dot(m, ray.direction);
			float cc = Vector3.Dot(m, m) - r * r;
			t = 0f;
			if (cc <= 0f)
				return false;
			float disc = b * b - cc;
			if (b > 0f || disc < 0f)
				return false;
			t = -b - (float)Math.Sqrt(disc);
			return true;
		}
	}
}
