// Stand-in for UnityEngine.Collider, BoxCollider, SphereCollider and CapsuleCollider (Unity engine, not available here):
// shapes kept as data, whose world bounds the stand-in's Physics casts against and a Rigidbody stops at. No contact
// messages are found: trigger and collision messages are the host's to send.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Collider : Component
	{
		static readonly List<Collider> s_Colliders = new List<Collider>();

		public Collider()
		{
			s_Colliders.Add(this);
		}

		static Collider()
		{
			StandIn.Resetting += () => s_Colliders.RemoveAll(c => c.m_Destroyed);
		}

		public bool enabled { get; set; } = true;

		public bool isTrigger { get; set; }

		// The world-space box around the shape; empty (center and size zero) while the collider is disabled or its
		// GameObject inactive, as in Unity.
		public Bounds bounds
		{
			get
			{
				if (!enabled || m_Destroyed || !gameObject.activeInHierarchy)
					return new Bounds(Vector3.zero, Vector3.zero);
				return ShapeBounds();
			}
		}

		// A collider of no known shape is a point at its transform.
		internal virtual Bounds ShapeBounds()
		{
			return new Bounds(transform.position, Vector3.zero);
		}

		// The box around a local box (center, size) once moved, turned and scaled by the transform.
		internal Bounds LocalBoxToWorld(Vector3 center, Vector3 size)
		{
			Vector3 half = size * 0.5f;
			Bounds b = new Bounds(transform.TransformPoint(center - half), Vector3.zero);
			for (int i = 1; i < 8; i++)
			{
				Vector3 corner = new Vector3((i & 1) != 0 ? half.x : -half.x, (i & 2) != 0 ? half.y : -half.y, (i & 4) != 0 ? half.z : -half.z);
				b.Encapsulate(transform.TransformPoint(center + corner));
			}
			return b;
		}

		// The live colliders in active objects of the scenes.
		internal static IEnumerable<Collider> Live()
		{
			s_Colliders.RemoveAll(c => c.m_Destroyed);
			foreach (Collider c in s_Colliders.ToArray())
			{
				if (!c.m_Destroyed && c.enabled && !c.gameObject.m_Asset && c.gameObject.activeInHierarchy)
					yield return c;
			}
		}
	}

	public class BoxCollider : Collider
	{
		public Vector3 center { get; set; }

		public Vector3 size { get; set; } = Vector3.one;

		internal override Bounds ShapeBounds()
		{
			return LocalBoxToWorld(center, size);
		}
	}

	public class SphereCollider : Collider
	{
		public Vector3 center { get; set; }

		public float radius { get; set; } = 0.5f;

		// The sphere grows with the largest scale axis, as Unity scales it.
		internal override Bounds ShapeBounds()
		{
			Vector3 s = transform.lossyScale;
			float r = radius * Mathf.Max(Mathf.Abs(s.x), Mathf.Max(Mathf.Abs(s.y), Mathf.Abs(s.z)));
			return new Bounds(transform.TransformPoint(center), Vector3.one * (2f * r));
		}
	}

	public class CapsuleCollider : Collider
	{
		public Vector3 center { get; set; }

		public float radius { get; set; } = 0.5f;

		public float height { get; set; } = 2f;

		// The axis of the capsule: 0 = X, 1 = Y, 2 = Z.
		public int direction { get; set; } = 1;

		// The radius grows with the larger of the two other scale axes, the height with the axis's own scale.
		internal override Bounds ShapeBounds()
		{
			Vector3 s = transform.lossyScale;
			int axis = Math.Min(Math.Max(direction, 0), 2);
			float axisScale = Mathf.Abs(s[axis]);
			float sideScale = Mathf.Max(Mathf.Abs(s[(axis + 1) % 3]), Mathf.Abs(s[(axis + 2) % 3]));
			float r = radius * sideScale;
			float halfSegment = Mathf.Max(0f, height * axisScale * 0.5f - r);
			Vector3 local = Vector3.zero;
			local[axis] = 1f;
			Vector3 along = transform.TransformDirection(local) * halfSegment;
			Vector3 c = transform.TransformPoint(center);
			Bounds b = new Bounds(c - along, Vector3.one * (2f * r));
			b.Encapsulate(new Bounds(c + along, Vector3.one * (2f * r)));
			return b;
		}
	}
}
