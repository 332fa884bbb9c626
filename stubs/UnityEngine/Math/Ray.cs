// Stand-in for UnityEngine.Ray (Unity engine, not available here): Unity's conventions, computed for real.
using System;

namespace UnityEngine
{
	/// <summary>A half-line from origin along direction; the direction is always stored normalized.</summary>
	[Serializable]
	public struct Ray
	{
		private Vector3 m_Origin;
		private Vector3 m_Direction;

		public Ray(Vector3 origin, Vector3 direction)
		{
			m_Origin = origin;
			m_Direction = direction.normalized;
		}

		public Vector3 origin
		{
			get { return m_Origin; }
			set { m_Origin = value; }
		}

		/// <summary>Normalized when set.</summary>
		public Vector3 direction
		{
			get { return m_Direction; }
			set { m_Direction = value.normalized; }
		}

		/// <summary>The point distance units along the ray.</summary>
		public Vector3 GetPoint(float distance)
		{
			return m_Origin + m_Direction * distance;
		}
	}
}
