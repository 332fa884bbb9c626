// Stand-in for UnityEngine.Vector4 (Unity engine, not available here): Unity's conventions, computed for real.
using System;
using System.Globalization;

namespace UnityEngine
{
	/// <summary>Four floats, mostly handed to shaders; a Vector3 widens to one with w = 0.</summary>
	[Serializable]
	public struct Vector4 : IEquatable<Vector4>
	{
		// Unity's tolerance for ==: the squared length of the difference below this counts as equal.
		private const float EqualityTolerance = 9.99999944E-11f;

		public float x;
		public float y;
		public float z;
		public float w;

		public Vector4(float x, float y, float z, float w)
		{
			this.x = x;
			this.y = y;
			this.z = z;
			this.w = w;
		}

		public static Vector4 operator +(Vector4 a, Vector4 b)
		{
			return new Vector4(a.x + b.x, a.y + b.y, a.z + b.z, a.w + b.w);
		}

		public static Vector4 operator -(Vector4 a, Vector4 b)
		{
			return new Vector4(a.x - b.x, a.y - b.y, a.z - b.z, a.w - b.w);
		}

		public static Vector4 operator *(Vector4 a, float d)
		{
			return new Vector4(a.x * d, a.y * d, a.z * d, a.w * d);
		}

		public static Vector4 operator /(Vector4 a, float d)
		{
			return new Vector4(a.x / d, a.y / d, a.z / d, a.w / d);
		}

		/// <summary>Approximate, as in Unity: equal when the difference is shorter than 1e-5.</summary>
		public static bool operator ==(Vector4 lhs, Vector4 rhs)
		{
			float dx = lhs.x - rhs.x;
			float dy = lhs.y - rhs.y;
			float dz = lhs.z - rhs.z;
			float dw = lhs.w - rhs.w;
			return dx * dx + dy * dy + dz * dz + dw * dw < EqualityTolerance;
		}

		public static bool operator !=(Vector4 lhs, Vector4 rhs)
		{
			return !(lhs == rhs);
		}

		/// <summary>w becomes 0.</summary>
		public static implicit operator Vector4(Vector3 v)
		{
			return new Vector4(v.x, v.y, v.z, 0f);
		}

		/// <summary>Drops w.</summary>
		public static implicit operator Vector3(Vector4 v)
		{
			return new Vector3(v.x, v.y, v.z);
		}

		public bool Equals(Vector4 other)
		{
			return x.Equals(other.x) && y.Equals(other.y) && z.Equals(other.z) && w.Equals(other.w);
		}

		public override bool Equals(object other)
		{
			return other is Vector4 v && Equals(v);
		}

		public override int GetHashCode()
		{
			return HashCode.Combine(x, y, z, w);
		}

		public override string ToString()
		{
			return string.Format(CultureInfo.InvariantCulture, "({0:F1}, {1:F1}, {2:F1}, {3:F1})", x, y, z, w);
		}
	}
}
