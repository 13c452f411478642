// Stand-in for UnityEngine's CapsuleCollider (engine not available here).
using System;

namespace UnityEngine
{
	public class CapsuleCollider : Collider
	{
		[SerializeField] Vector3 m_Center = Vector3.zero;
		[SerializeField] float m_Radius = 0.5f;
		[SerializeField] float m_Height = 2f;
		[SerializeField] int m_Direction = 1;

		public Vector3 center { get { return m_Center; } set { m_Center = value; } }
		public float radius { get { return m_Radius; } set { m_Radius = value; } }
		public float height { get { return m_Height; } set { m_Height = value; } }
		// 0 = X, 1 = Y, 2 = Z axis.
		public int direction { get { return m_Direction; } set { m_Direction = value; } }

		// The inner segment a-b and the world radius.
		void Shape(out Vector3 a, out Vector3 b, out float r)
		{
			Matrix4x4 m = transform.localToWorldMatrix;
			Vector3 s = AxisScale(m);
			int d = Mathf.Clamp(m_Direction, 0, 2);
			Vector3 c = m.MultiplyPoint3x4(m_Center);
			Vector3 axis = ((Vector3)m.GetColumn(d)).normalized;
			r = Math.Abs(m_Radius) * Math.Max(s[(d + 1) % 3], s[(d + 2) % 3]);
			float halfLine = Math.Max(0f, Math.Abs(m_Height) * s[d] * 0.5f - r);
			a = c - axis * halfLine;
			b = c + axis * halfLine;
		}

		static Vector3 ClosestOnSegment(Vector3 a, Vector3 b, Vector3 p)
		{
			Vector3 ab = b - a;
			float len2 = ab.sqrMagnitude;
			if (len2 < 1E-12f)
				return a;
			return a + ab * Mathf.Clamp01(Vector3.Dot(p - a, ab) / len2);
		}

		internal override Bounds WorldBounds()
		{
			Vector3 a, b;
			float r;
			Shape(out a, out b, out r);
			Bounds bounds = new Bounds();
			bounds.SetMinMax(Vector3.Min(a, b) - Vector3.one * r, Vector3.Max(a, b) + Vector3.one * r);
			return bounds;
		}

		// Entry into the union of the two end spheres and the side of the cylinder.
		internal override bool RaycastShape(Ray ray, float maxDistance, out float distance, out Vector3 normal)
		{
			Vector3 a, b;
			float r;
			Shape(out a, out b, out r);
			distance = 0f;
			normal = Vector3.zero;
			if ((ClosestOnSegment(a, b, ray.origin) - ray.origin).sqrMagnitude <= r * r)
				return false;
			float best = float.PositiveInfinity;
			float t;
			if (RaySphere(ray, a, r, out t) && t < best)
			{
				best = t;
				normal = (ray.GetPoint(t) - a).normalized;
			}
			if (RaySphere(ray, b, r, out t) && t < best)
			{
				best = t;
				normal = (ray.GetPoint(t) - b).normalized;
			}
			Vector3 ab = b - a;
			float len = ab.magnitude;
			if (len > 1E-6f)
			{
				Vector3 u = ab / len;
				Vector3 oc = ray.origin - a;
				Vector3 dp = ray.direction - u * Vector3.Dot(ray.direction, u);
				Vector3 op = oc - u * Vector3.Dot(oc, u);
				float qa = Vector3.Dot(dp, dp);
				float qb = 2f * Vector3.Dot(dp, op);
				float qc = Vector3.Dot(op, op) - r * r;
				float disc = qb * qb - 4f * qa * qc;
				if (qa > 1E-12f && disc >= 0f)
				{
					t = (-qb - (float)Math.Sqrt(disc)) / (2f * qa);
					float s = Vector3.Dot(oc + ray.direction * t, u);
					if (t >= 0f && t < best && s >= 0f && s <= len)
					{
						best = t;
						normal = (oc + ray.direction * t - u * s).normalized;
					}
				}
			}
			if (best > maxDistance)
				return false;
			distance = best;
			return true;
		}

		/// <summary>
		/// This is internal here, while Unity's ClosestPoint is public; as in Unity, a position
		/// within r of the segment is returned unchanged.
		/// </summary>
		internal override Vector3 ClosestPoint(Vector3 position)
		{
			Vector3 a, b;
			float r;
			Shape(out a, out b, out r);
			Vector3 s = ClosestOnSegment(a, b, position);
			Vector3 d = position - s;
			return d.magnitude <= r ? position : s + d.normalized * r;
		}
	}
}
