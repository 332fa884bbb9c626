// Stand-in for UnityEngine.Rect (Unity engine, not available here): Unity's conventions, computed for real.
using System;

namespace UnityEngine
{
	/// <summary>A 2D rectangle from its corner (x, y) with a width and a height.</summary>
	[Serializable]
	public struct Rect
	{
		private float m_XMin;
		private float m_YMin;
		private float m_Width;
		private float m_Height;

		public Rect(float x, float y, float width, float height)
		{
			m_XMin = x;
			m_YMin = y;
			m_Width = width;
			m_Height = height;
		}

		public float x
		{
			get { return m_XMin; }
			set { m_XMin = value; }
		}

		public float y
		{
			get { return m_YMin; }
			set { m_YMin = value; }
		}

		public float width
		{
			get { return m_Width; }
			set { m_Width = value; }
		}

		public float height
		{
			get { return m_Height; }
			set { m_Height = value; }
		}

		/// <summary>Setting it moves the left edge and keeps the right one.</summary>
		public float xMin
		{
			get { return m_XMin; }
			set
			{
				float right = xMax;
				m_XMin = value;
				m_Width = right - m_XMin;
			}
		}

		/// <summary>Setting it moves the bottom edge and keeps the top one.</summary>
		public float yMin
		{
			get { return m_YMin; }
			set
			{
				float top = yMax;
				m_YMin = value;
				m_Height = top - m_YMin;
			}
		}

		public float xMax
		{
			get { return m_XMin + m_Width; }
			set { m_Width = value - m_XMin; }
		}

		public float yMax
		{
			get { return m_YMin + m_Height; }
			set { m_Height = value - m_YMin; }
		}

		/// <summary>Setting it moves the rectangle, keeping its size.</summary>
		public Vector2 center
		{
			get { return new Vector2(m_XMin + m_Width / 2f, m_YMin + m_Height / 2f); }
			set
			{
				m_XMin = value.x - m_Width / 2f;
				m_YMin = value.y - m_Height / 2f;
			}
		}

		public Vector2 size
		{
			get { return new Vector2(m_Width, m_Height); }
			set
			{
				m_Width = value.x;
				m_Height = value.y;
			}
		}

		/// <summary>Inside when within [xMin, xMax) and [yMin, yMax); a Vector3's z is ignored.</summary>
		public bool Contains(Vector2 point)
		{
			return point.x >= xMin && point.x < xMax && point.y >= yMin && point.y < yMax;
		}
	}
}
