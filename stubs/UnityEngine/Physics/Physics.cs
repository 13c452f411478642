// Stand-in for UnityEngine's Physics (engine not available here): queries against live colliders, trigger enter/exit.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public static class Physics
	{
		public const int IgnoreRaycastLayer = 1 << 2;
		public const int DefaultRaycastLayers = ~IgnoreRaycastLayer;
		public const int AllLayers = ~0;

		public static Vector3 gravity { get; set; } = new Vector3(0f, -9.81f, 0f);
		public static bool queriesHitTriggers { get; set; } = true;

		static readonly HashSet<(Collider, Collider)> s_Ignored = new HashSet<(Collider, Collider)>();
		static HashSet<(Collider, Collider)> s_Touching = new HashSet<(Collider, Collider)>();

		static (Collider, Collider) Pair(Collider a, Collider b)
		{
			return a.GetInstanceID() < b.GetInstanceID() ? (a, b) : (b, a);
		}

		/// <summary>
		/// Ignored pairs here stay ignored while a collider is inactive, whereas Unity loses a
		/// pair's ignore state when either collider is deactivated.
		/// </summary>
		public static void IgnoreCollision(Collider collider1, Collider collider2, bool ignore = true)
		{
			if (collider1 == null || collider2 == null)
				return;
			if (ignore)
				s_Ignored.Add(Pair(collider1, collider2));
			else
				s_Ignored.Remove(Pair(collider1, collider2));
		}

		public static bool GetIgnoreCollision(Collider collider1, Collider collider2)
		{
			return s_Ignored.Contains(Pair(collider1, collider2));
		}

		// Enabled colliders of active scene objects.
		internal static List<Collider> Live()
		{
			List<Collider> list = new List<Collider>();
			foreach (Collider c in Object.FindObjectsOfType<Collider>())
				if (c.enabled)
					list.Add(c);
			return list;
		}

		static List<Collider> Candidates(int layerMask, QueryTriggerInteraction q)
		{
			bool triggers = q == QueryTriggerInteraction.Collide || (q == QueryTriggerInteraction.UseGlobal && queriesHitTriggers);
			List<Collider> list = Live();
			list.RemoveAll(c => (layerMask & (1 << c.gameObject.layer)) == 0 || (c.isTrigger && !triggers));
			return list;
		}

		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
		{
			hitInfo = new RaycastHit();
			if (ray.direction == Vector3.zero)
				return false;
			bool found = false;
			// A collider type that does not override RaycastShape never reports a hit here,
			// whereas Unity tests every collider's actual shape.
			foreach (Collider c in Candidates(layerMask, queryTriggerInteraction))
			{
				RaycastHit h;
				if (c.Raycast(ray, out h, maxDistance) && (!found || h.distance < hitInfo.distance))
				{
					hitInfo = h;
					found = true;
				}
			}
			return found;
		}

		public static bool Raycast(Ray ray, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
		{
			RaycastHit hit;
			return Raycast(ray, out hit, maxDistance, layerMask, queryTriggerInteraction);
		}

		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
		{
			return Raycast(new Ray(origin, direction), out hitInfo, maxDistance, layerMask, queryTriggerInteraction);
		}

		public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
		{
			RaycastHit hit;
			return Raycast(new Ray(origin, direction), out hit, maxDistance, layerMask, queryTriggerInteraction);
		}

		public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask = AllLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
		{
			List<Collider> list = Candidates(layerMask, queryTriggerInteraction);
			list.RemoveAll(c => (c.ClosestPoint(position) - position).sqrMagnitude > radius * radius);
			return list.ToArray();
		}

		public static bool CheckSphere(Vector3 position, float radius, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
		{
			return OverlapSphere(position, radius, layerMask, queryTriggerInteraction).Length > 0;
		}

		static void Send(Collider to, string message, Collider other)
		{
			if (to != null && to.gameObject.activeInHierarchy)
				to.gameObject.SendMessage(message, other, SendMessageOptions.DontRequireReceiver);
		}

		internal static void ResetState()
		{
			s_Ignored.Clear();
			s_Touching.Clear();
			gravity = new Vector3(0f, -9.81f, 0f);
			queriesHitTriggers = true;
		}

		// After each FixedUpdate pass: trigger colliders whose world bounds start or stop overlapping another's.
		internal static void StepTriggers()
		{
			List<Collider> live = Live();
			HashSet<(Collider, Collider)> now = new HashSet<(Collider, Collider)>();
			foreach (Collider t in live)
			{
				if (!t.isTrigger)
					continue;
				Bounds tb = t.bounds;
				foreach (Collider o in live)
				{
					if (o == t || o.gameObject == t.gameObject)
						continue;
					(Collider, Collider) pair = Pair(t, o);
					if (now.Contains(pair) || s_Ignored.Contains(pair))
						continue;
					Rigidbody rb = t.attachedRigidbody;
					if (rb != null && rb == o.attachedRigidbody)
						continue;
					// Overlap is judged by axis-aligned world bounds, not the exact shapes Unity
					// tests, and neither side needs a Rigidbody, unlike Unity.
					if (tb.Intersects(o.bounds))
						now.Add(pair);
				}
			}
			s_Ignored.RemoveWhere(p => p.Item1 == null || p.Item2 == null);
			HashSet<(Collider, Collider)> before = s_Touching;
			s_Touching = now;
			foreach ((Collider a, Collider b) in before)
			{
				if (now.Contains((a, b)))
					continue;
				// Apart, disabled or destroyed: an exit to each side still there.
				Send(a, "OnTriggerExit", b);
				Send(b, "OnTriggerExit", a);
			}
			// Only OnTriggerEnter and OnTriggerExit are sent here, while Unity also sends
			// OnTriggerStay on each step that a pair keeps touching.
			foreach ((Collider a, Collider b) in now)
			{
				if (before.Contains((a, b)))
					continue;
				Send(a, "OnTriggerEnter", b);
				Send(b, "OnTriggerEnter", a);
			}
		}
	}
}
