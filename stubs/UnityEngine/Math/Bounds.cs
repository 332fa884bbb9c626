// Stand-in for UnityEngine.Bounds (Unity engine, not available here): Unity's conventions, computed for real.
using System;

namespace UnityEngine
{
	/// <summary>An axis-aligned box, kept as its center and extents (half its size).</summary>
	[Serializable]
	public struct Bounds
	{
		private Vector3 m_Center;
		private Vector3 m_Extents;

		public Bounds(Vector3 center, Vector3 size)
		{
			m_Center = center;
			m_Extents = size * 0.5f;
		}

		public Vector3 center
		{
			get { return m_Center; }
			set { m_Center = value; }
		}

		/// <summary>Twice the extents; setting it keeps the center.</summary>
		public Vector3 size
		{
			get { return m_Extents * 2f; }
			set { m_Extents = value * 0.5f; }
		}

		/// <summary>Half the size; setting it keeps the center.</summary>
		public Vector3 extents
		{
			get { return m_Extents; }
			set { m_Extents = value; }
		}

		/// <summary>The low corner; setting it keeps max.</summary>
		public Vector3 min
		{
			get { return m_Center - m_Extents; }
			set { SetMinMax(value, max); }
		}

		/// <summary>The high corner; setting it keeps min.</summary>
		public Vector3 max
		{
			get { return m_Center + m_Extents; }
			set { SetMinMax(min, value); }
		}

		/// <summary>Inside or on a face.</summary>
		public bool Contains(Vector3 point)
		{
			Vector3 low = min;
			Vector3 high = max;
			return point.x >= low.x && point.x <= high.x
				&& point.y >= low.y && point.y <= high.y
				&& point.z >= low.z && point.z <= high.z;
		}

		/// <summary>Grows the box to take in point.</summary>
		public void Encapsulate(Vector3 point)
		{
			SetMinMax(ComponentMin(min, point), ComponentMax(max, point));
		}

		/// <summary>Grows the box to take in bounds.</summary>
		public void Encapsulate(Bounds bounds)
		{
			SetMinMax(ComponentMin(min, bounds.min), ComponentMax(max, bounds.max));
		}

		public bool IntersectRay(Ray ray)
		{
			float distance;
			return IntersectRay(ray, out distance);
		}

		/// <summary>True if the ray's line meets the box ahead of (or around) its origin. distance is how far
		/// along the ray it enters the box; from an origin inside the box it is negative (the entry lies
		/// behind), as in Unity. 0 when there is no hit.</summary>
		public bool IntersectRay(Ray ray, out float distance)
		{
			distance = 0f;
			Vector3 low = min;
			Vector3 high = max;
			Vector3 origin = ray.origin;
			Vector3 direction = ray.direction;
			double enter = double.NegativeInfinity;
			double exit = double.PositiveInfinity;
			for (int axis = 0; axis < 3; axis++)
			{
				double o = origin[axis];
				double d = direction[axis];
				if (Math.Abs(d) < 1E-12)
				{
					// Parallel to this pair of faces: the origin must lie between them.
					if (o < low[axis] || o > high[axis])
					{
						return false;
					}
					continue;
				}
				double t1 = (low[axis] - o) / d;
				double t2 = (high[axis] - o) / d;
				if (t1 > t2)
				{
					double swap = t1;
					t1 = t2;
					t2 = swap;
				}
				enter = Math.Max(enter, t1);
				exit = Math.Min(exit, t2);
				if (enter > exit)
				{
					return false;
				}
			}
			if (exit < 0.0)
			{
				return false;
			}
			distance = double.IsNegativeInfinity(enter) ? 0f : (float)enter;
			return true;
		}

		private void SetMinMax(Vector3 low, Vector3 high)
		{
			m_Extents = (high - low) * 0.5f;
			m_Center = low + m_Extents;
		}

		private static Vector3 ComponentMin(Vector3 a, Vector3 b)
		{
			return new Vector3(Math.Min(a.x, b.x), Math.Min(a.y, b.y), Math.Min(a.z, b.z));
		}

		private static Vector3 ComponentMax(Vector3 a, Vector3 b)
		{
			return new Vector3(Math.Max(a.x, b.x), Math.Max(a.y, b.y), Math.Max(a.z, b.z));
		}
	}
}
