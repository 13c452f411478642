// Stand-in for UnityEngine's BoxCollider (engine not available here): an oriented box in world space.
using System;

namespace UnityEngine
{
	public class BoxCollider : Collider
	{
		[SerializeField] Vector3 m_Center = Vector3.zero;
		[SerializeField] Vector3 m_Size = Vector3.one;

		public Vector3 center { get { return m_Center; } set { m_Center = value; } }
		public Vector3 size { get { return m_Size; } set { m_Size = value; } }

		// World centre, unit axes and half lengths.
		void Shape(out Vector3 c, out Vector3[] axes, out Vector3 half)
		{
			Matrix4x4 m = transform.localToWorldMatrix;
			c = m.MultiplyPoint3x4(m_Center);
			axes = new Vector3[3];
			half = Vector3.zero;
			for (int i = 0; i < 3; i++)
			{
				Vector3 col = m.GetColumn(i);
				float len = col.magnitude;
				Vector3 unit = Vector3.zero;
				unit[i] = 1f;
				axes[i] = len > 0f ? col / len : unit;
				half[i] = Math.Abs(m_Size[i]) * 0.5f * len;
			}
		}

		internal override Bounds WorldBounds()
		{
			Vector3 c, half;
			Vector3[] axes;
			Shape(out c, out axes, out half);
			Vector3 e = Vector3.zero;
			for (int j = 0; j < 3; j++)
				e[j] = Math.Abs(axes[0][j]) * half.x + Math.Abs(axes[1][j]) * half.y + Math.Abs(axes[2][j]) * half.z;
			return new Bounds(c, e * 2f);
		}

		internal override bool RaycastShape(Ray ray, float maxDistance, out float distance, out Vector3 normal)
		{
			Vector3 c, half;
			Vector3[] axes;
			Shape(out c, out axes, out half);
			distance = 0f;
			normal = Vector3.zero;
			float tMin = float.NegativeInfinity, tMax = float.PositiveInfinity;
			Vector3 p = c - ray.origin;
			for (int i = 0; i < 3; i++)
			{
				float e = Vector3.Dot(axes[i], p);
				float f = Vector3.Dot(axes[i], ray.direction);
				float h = half[i];
				if (Math.Abs(f) < 1E-9f)
				{
					if (Math.Abs(e) > h)
						return false;
					continue;
				}
				float tNear = f > 0f ? (e - h) / f : (e + h) / f;
				float tFar = f > 0f ? (e + h) / f : (e - h) / f;
				if (tNear > tMin)
				{
					tMin = tNear;
					normal = f > 0f ? -axes[i] : axes[i];
				}
				tMax = Math.Min(tMax, tFar);
				if (tMin > tMax)
					return false;
			}
			// A ray starting inside does not hit, as in Unity.
			if (tMin < 0f || tMin > maxDistance)
				return false;
			distance = tMin;
			return true;
		}

		/// <summary>
		/// This is internal here, though Unity's Collider.ClosestPoint is public; as in Unity, a
		/// position inside the box comes back unchanged, since no clamp alters its components.
		/// </summary>
		internal override Vector3 ClosestPoint(Vector3 position)
		{
			Vector3 c, half;
			Vector3[] axes;
			Shape(out c, out axes, out half);
			Vector3 d = position - c;
			Vector3 q = c;
			for (int i = 0; i < 3; i++)
				q += axes[i] * Mathf.Clamp(Vector3.Dot(d, axes[i]), -half[i], half[i]);
			return q;
		}
	}
}
