// Stand-in for UnityEngine's SphereCollider (engine not available here).
using System;

namespace UnityEngine
{
	public class SphereCollider : Collider
	{
		[SerializeField] Vector3 m_Center = Vector3.zero;
		[SerializeField] float m_Radius = 0.5f;

		public Vector3 center { get { return m_Center; } set { m_Center = value; } }
		public float radius { get { return m_Radius; } set { m_Radius = value; } }

		void Shape(out Vector3 c, out float r)
		{
			Matrix4x4 m = transform.localToWorldMatrix;
			Vector3 s = AxisScale(m);
			c = m.MultiplyPoint3x4(m_Center);
			r = Math.Abs(m_Radius) * Math.Max(s.x, Math.Max(s.y, s.z));
		}

		internal override Bounds WorldBounds()
		{
			Vector3 c;
			float r;
			Shape(out c, out r);
			return new Bounds(c, Vector3.one * (r * 2f));
		}

		internal override bool RaycastShape(Ray ray, float maxDistance, out float distance, out Vector3 normal)
		{
			Vector3 c;
			float r;
			Shape(out c, out r);
			normal = Vector3.zero;
			if (!RaySphere(ray, c, r, out distance) || distance > maxDistance)
				return false;
			normal = (ray.GetPoint(distance) - c).normalized;
			return true;
		}

		internal override Vector3 ClosestPoint(Vector3 position)
		{
			Vector3 c;
			float r;
			Shape(out c, out r);
			Vector3 d = position - c;
			return d.magnitude <= r ? position : c + d.normalized * r;
		}
	}
}
