// Stand-in for UnityEngine.Physics and UnityEngine.RaycastHit (Unity engine, not available here): gravity, the fixed
// step of the rigidbodies, and ray, line, sphere and (for the rigidbodies) box casts answered from the enabled
// colliders' world bounds.
namespace UnityEngine
{
	public struct RaycastHit
	{
		Vector3 m_Point;
		Vector3 m_Normal;
		float m_Distance;
		Collider m_Collider;

		internal RaycastHit(Vector3 point, Vector3 normal, float distance, Collider collider)
		{
			m_Point = point;
			m_Normal = normal;
			m_Distance = distance;
			m_Collider = collider;
		}

		public Vector3 point
		{
			get { return m_Point; }
			set { m_Point = value; }
		}

		public Vector3 normal
		{
			get { return m_Normal; }
			set { m_Normal = value; }
		}

		public float distance
		{
			get { return m_Distance; }
			set { m_Distance = value; }
		}

		public Collider collider
		{
			get { return m_Collider; }
		}

		public Transform transform
		{
			get { return m_Collider != null ? m_Collider.transform : null; }
		}
	}

	public class Physics
	{
		// Every layer but "Ignore Raycast" (2), the mask of the casts that take none.
		internal const int DefaultRaycastLayers = ~(1 << 2);

		static readonly Vector3 s_DefaultGravity = new Vector3(0f, -9.81f, 0f);

		static Physics()
		{
			StandIn.Resetting += () => gravity = s_DefaultGravity;
		}

		public static Vector3 gravity { get; set; } = s_DefaultGravity;

		// The physics step that follows FixedUpdate: for the engine's loop to call once each fixed step. It covers the game
		// time that step advanced (the loop takes one fixed step a frame), so nothing moves while timeScale is 0.
		internal static void FixedStep()
		{
			float dt = Runtime.FrameTime * Time.timeScale;
			if (dt > 0f)
				Rigidbody.StepAll(dt);
		}

		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
		{
			return Cast(origin, direction, Vector3.zero, maxDistance, layerMask, false, out hitInfo);
		}

		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
		{
			return Cast(ray.origin, ray.direction, Vector3.zero, maxDistance, layerMask, false, out hitInfo);
		}

		public static bool Linecast(Vector3 start, Vector3 end, int layerMask = DefaultRaycastLayers)
		{
			RaycastHit hitInfo;
			return Linecast(start, end, out hitInfo, layerMask);
		}

		public static bool Linecast(Vector3 start, Vector3 end, out RaycastHit hitInfo, int layerMask = DefaultRaycastLayers)
		{
			Vector3 segment = end - start;
			return Cast(start, segment, Vector3.zero, segment.magnitude, layerMask, false, out hitInfo);
		}

		// The sphere swept along the ray hits a collider where the ray meets its bounds grown by the radius; the point is on
		// the collider, one radius from the sphere's center against the normal.
		public static bool SphereCast(Vector3 origin, float radius, Vector3 direction, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
		{
			return Cast(origin, direction, Vector3.one * radius, maxDistance, layerMask, false, out hitInfo);
		}

		// The nearest collider on the layers of layerMask whose bounds, grown by extents (the half size of the box swept
		// along the ray), the ray enters within maxDistance. As in Unity, a collider that already holds the origin (or
		// overlaps the box at its start) is not hit; triggers are hit too, as by Unity's default project setting, unless
		// solid asks for non-trigger colliders only.
		internal static bool Cast(Vector3 origin, Vector3 direction, Vector3 extents, float maxDistance, int layerMask, bool solid, out RaycastHit hitInfo)
		{
			hitInfo = new RaycastHit();
			if (direction.sqrMagnitude == 0f)
				return false;
			Ray ray = new Ray(origin, direction);
			float best = float.PositiveInfinity;
			bool found = false;
			foreach (Collider c in Collider.Live())
			{
				if ((layerMask & (1 << c.gameObject.layer)) == 0 || (c.isTrigger && solid))
					continue;
				Bounds b = c.bounds;
				b.extents += extents;
				float distance;
				if (b.Contains(origin) || !b.IntersectRay(ray, out distance) || distance > maxDistance || distance >= best)
					continue;
				Vector3 center = ray.GetPoint(distance);
				Vector3 normal = FaceNormal(b, center);
				best = distance;
				found = true;
				hitInfo = new RaycastHit(center - Vector3.Scale(normal, extents), normal, distance, c);
			}
			return found;
		}

		// The outward normal of the face of b that p lies on (the nearest face).
		static Vector3 FaceNormal(Bounds b, Vector3 p)
		{
			Vector3 low = b.min;
			Vector3 high = b.max;
			Vector3 normal = Vector3.zero;
			float nearest = float.PositiveInfinity;
			for (int axis = 0; axis < 3; axis++)
			{
				float toLow = Mathf.Abs(p[axis] - low[axis]);
				float toHigh = Mathf.Abs(p[axis] - high[axis]);
				if (toLow < nearest)
				{
					nearest = toLow;
					normal = Vector3.zero;
					normal[axis] = -1f;
				}
				if (toHigh < nearest)
				{
					nearest = toHigh;
					normal = Vector3.zero;
					normal[axis] = 1f;
				}
			}
			return normal;
		}
	}
}
