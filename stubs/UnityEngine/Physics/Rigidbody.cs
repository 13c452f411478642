// Stand-in for UnityEngine's Rigidbody (engine not available here): keeps its values, no dynamics.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Rigidbody : Component
	{
		[SerializeField] float m_Mass = 1f;
		[SerializeField] bool m_UseGravity = true;
		[SerializeField] bool m_IsKinematic;
		[SerializeField] bool m_DetectCollisions = true;
		[NonSerialized] Vector3 m_Velocity;
		[NonSerialized] Vector3 m_AngularVelocity;

		public bool useGravity { get { return m_UseGravity; } set { m_UseGravity = value; } }
		public bool isKinematic { get { return m_IsKinematic; } set { m_IsKinematic = value; } }
		public bool detectCollisions { get { return m_DetectCollisions; } set { m_DetectCollisions = value; } }
		public Vector3 velocity { get { return m_Velocity; } set { m_Velocity = value; } }
		public Vector3 angularVelocity { get { return m_AngularVelocity; } set { m_AngularVelocity = value; } }

		public Vector3 position { get { return transform.position; } set { transform.position = value; } }
		public Quaternion rotation { get { return transform.rotation; } set { transform.rotation = value; } }

		/// <summary>
		/// Sets the transform at once, unlike Unity, which applies the move in the next physics
		/// step.
		/// </summary>
		public void MovePosition(Vector3 position) { transform.position = position; }
		public void MoveRotation(Quaternion rot) { transform.rotation = rot; }

		public void Sleep()
		{
			m_Velocity = Vector3.zero;
			m_AngularVelocity = Vector3.zero;
		}

		public void WakeUp() { }

		// A force changes the stored velocity by one fixed step's worth, as Unity's modes do.
		public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force)
		{
			if (m_IsKinematic)
				return;
			float dt = Time.fixedDeltaTime;
			float m = m_Mass > 0f ? m_Mass : 1f;
			switch (mode)
			{
				case ForceMode.Force: m_Velocity += force * (dt / m); break;
				case ForceMode.Acceleration: m_Velocity += force * dt; break;
				case ForceMode.Impulse: m_Velocity += force / m; break;
				default: m_Velocity += force; break;
			}
		}

		/// <summary>
		/// The position is ignored, so no torque is added, unlike Unity, where a force off the
		/// centre of mass also turns the body.
		/// </summary>
		public void AddForceAtPosition(Vector3 force, Vector3 position, ForceMode mode = ForceMode.Force)
		{
			AddForce(force, mode);
		}

		public void AddExplosionForce(float explosionForce, Vector3 explosionPosition, float explosionRadius, float upwardsModifier = 0f, ForceMode mode = ForceMode.Force)
		{
			Vector3 centre = explosionPosition - Vector3.up * upwardsModifier;
			Vector3 d = position - centre;
			float dist = d.magnitude;
			if (explosionRadius > 0f && dist > explosionRadius)
				return;
			float falloff = explosionRadius > 0f ? 1f - dist / explosionRadius : 1f;
			Vector3 dir = dist > 1E-05f ? d / dist : Vector3.up;
			AddForce(dir * (explosionForce * falloff), mode);
		}

		// Casts this body's colliders (from their centres, less their reach) along direction.
		public bool SweepTest(Vector3 direction, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity)
		{
			hitInfo = new RaycastHit();
			List<Collider> own = new List<Collider>();
			foreach (Collider c in Physics.Live())
				if (c.attachedRigidbody == this)
					own.Add(c);
			Vector3 dir = direction.normalized;
			if (dir == Vector3.zero)
				return false;
			bool found = false;
			foreach (Collider c in own)
			{
				if (c.isTrigger)
					continue;
				Bounds b = c.bounds;
				float reach = Math.Abs(dir.x) * b.extents.x + Math.Abs(dir.y) * b.extents.y + Math.Abs(dir.z) * b.extents.z;
				// A ray from the bounds' centre stands in for Unity's sweep of the whole shape.
				Ray ray = new Ray(b.center, dir);
				foreach (Collider o in Physics.Live())
				{
					RaycastHit h;
					if (own.Contains(o) || o.isTrigger || Physics.GetIgnoreCollision(c, o) || !o.Raycast(ray, out h, maxDistance + reach))
						continue;
					h.distance = Math.Max(0f, h.distance - reach);
					if (h.distance <= maxDistance && (!found || h.distance < hitInfo.distance))
					{
						hitInfo = h;
						found = true;
					}
				}
			}
			return found;
		}
	}
}
