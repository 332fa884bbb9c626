// Stand-in for UnityEngine.Vector3 (Unity engine, not available here): Unity's conventions, computed for real.
using System;
using System.Globalization;

namespace UnityEngine
{
	/// <summary>A point or direction in Unity's left-handed space: +X right, +Y up, +Z forward.</summary>
	[Serializable]
	public struct Vector3 : IEquatable<Vector3>
	{
		// Unity's tolerance for ==: the squared length of the difference below this counts as equal.
		private const float EqualityTolerance = 9.99999944E-11f;
		// Below this length a vector normalizes to zero.
		private const float NormalizeThreshold = 1E-05f;

		public float x;
		public float y;
		public float z;

		public Vector3(float x, float y, float z)
		{
			this.x = x;
			this.y = y;
			this.z = z;
		}

		/// <summary>0 is x, 1 is y, 2 is z.</summary>
		public float this[int index]
		{
			get
			{
				switch (index)
				{
					case 0: return x;
					case 1: return y;
					case 2: return z;
					default: throw new IndexOutOfRangeException("Invalid Vector3 index!");
				}
			}
			set
			{
				switch (index)
				{
					case 0: x = value; break;
					case 1: y = value; break;
					case 2: z = value; break;
					default: throw new IndexOutOfRangeException("Invalid Vector3 index!");
				}
			}
		}

		public static Vector3 zero
		{
			get { return new Vector3(0f, 0f, 0f); }
		}

		public static Vector3 one
		{
			get { return new Vector3(1f, 1f, 1f); }
		}

		public static Vector3 up
		{
			get { return new Vector3(0f, 1f, 0f); }
		}

		public static Vector3 down
		{
			get { return new Vector3(0f, -1f, 0f); }
		}

		public static Vector3 left
		{
			get { return new Vector3(-1f, 0f, 0f); }
		}

		public static Vector3 right
		{
			get { return new Vector3(1f, 0f, 0f); }
		}

		public static Vector3 forward
		{
			get { return new Vector3(0f, 0f, 1f); }
		}

		public static Vector3 back
		{
			get { return new Vector3(0f, 0f, -1f); }
		}

		public float magnitude
		{
			get { return (float)Math.Sqrt(x * x + y * y + z * z); }
		}

		public float sqrMagnitude
		{
			get { return x * x + y * y + z * z; }
		}

		/// <summary>This direction with length 1, or zero if the vector is too short to have a direction.</summary>
		public Vector3 normalized
		{
			get { return Normalize(this); }
		}

		public void Set(float newX, float newY, float newZ)
		{
			x = newX;
			y = newY;
			z = newZ;
		}

		/// <summary>Makes this vector length 1, or zero if it is too short to have a direction.</summary>
		public void Normalize()
		{
			this = Normalize(this);
		}

		public static Vector3 Normalize(Vector3 value)
		{
			float length = Magnitude(value);
			if (length > NormalizeThreshold)
			{
				return value / length;
			}
			return zero;
		}

		public static float Magnitude(Vector3 vector)
		{
			return (float)Math.Sqrt(vector.x * vector.x + vector.y * vector.y + vector.z * vector.z);
		}

		public static float Dot(Vector3 lhs, Vector3 rhs)
		{
			return lhs.x * rhs.x + lhs.y * rhs.y + lhs.z * rhs.z;
		}

		/// <summary>In Unity's left-handed space, Cross(up, forward) is right.</summary>
		public static Vector3 Cross(Vector3 lhs, Vector3 rhs)
		{
			return new Vector3(
				lhs.y * rhs.z - lhs.z * rhs.y,
				lhs.z * rhs.x - lhs.x * rhs.z,
				lhs.x * rhs.y - lhs.y * rhs.x);
		}

		/// <summary>Component by component product.</summary>
		public static Vector3 Scale(Vector3 a, Vector3 b)
		{
			return new Vector3(a.x * b.x, a.y * b.y, a.z * b.z);
		}

		public static float Distance(Vector3 a, Vector3 b)
		{
			return Magnitude(a - b);
		}

		/// <summary>Unsigned angle between two directions in degrees, 0 to 180; 0 if either is zero.</summary>
		public static float Angle(Vector3 from, Vector3 to)
		{
			double lengths = Math.Sqrt((double)from.sqrMagnitude * to.sqrMagnitude);
			if (lengths < 1E-15)
			{
				return 0f;
			}
			double cos = Math.Clamp(Dot(from, to) / lengths, -1.0, 1.0);
			return (float)(Math.Acos(cos) * (180.0 / Math.PI));
		}

		/// <summary>Linear interpolation with t clamped to [0, 1].</summary>
		public static Vector3 Lerp(Vector3 a, Vector3 b, float t)
		{
			t = Mathf.Clamp01(t);
			return new Vector3(a.x + (b.x - a.x) * t, a.y + (b.y - a.y) * t, a.z + (b.z - a.z) * t);
		}

		/// <summary>Spherical interpolation, t clamped to [0, 1]: the direction turns by angle from a to b,
		/// the length goes linearly from a's to b's.</summary>
		public static Vector3 Slerp(Vector3 a, Vector3 b, float t)
		{
			t = Mathf.Clamp01(t);
			float lengthA = a.magnitude;
			float lengthB = b.magnitude;
			if (lengthA < NormalizeThreshold || lengthB < NormalizeThreshold)
			{
				return Lerp(a, b, t);
			}
			Vector3 dirA = a / lengthA;
			Vector3 dirB = b / lengthB;
			double cos = Math.Clamp((double)Dot(dirA, dirB), -1.0, 1.0);
			double angle = Math.Acos(cos);
			if (angle < 1E-6)
			{
				return Lerp(a, b, t);
			}
			// Turn dirA about the axis perpendicular to both; opposite directions pick any perpendicular axis.
			Vector3 axis = Cross(dirA, dirB);
			if (axis.sqrMagnitude < 1E-12f)
			{
				axis = Cross(dirA, Math.Abs(dirA.x) < 0.9f ? right : up);
			}
			axis = Normalize(axis);
			double turn = angle * t;
			float c = (float)Math.Cos(turn);
			float s = (float)Math.Sin(turn);
			// Rodrigues' rotation; the axis is perpendicular to dirA, so its parallel part is zero.
			Vector3 dir = dirA * c + Cross(axis, dirA) * s;
			return dir * (lengthA + (lengthB - lengthA) * t);
		}

		/// <summary>Moves current towards target by at most maxDistanceDelta, without overshooting.</summary>
		public static Vector3 MoveTowards(Vector3 current, Vector3 target, float maxDistanceDelta)
		{
			Vector3 toTarget = target - current;
			float sqrDistance = toTarget.sqrMagnitude;
			if (sqrDistance == 0f || (maxDistanceDelta >= 0f && sqrDistance <= maxDistanceDelta * maxDistanceDelta))
			{
				return target;
			}
			float distance = (float)Math.Sqrt(sqrDistance);
			return current + toTarget / distance * maxDistanceDelta;
		}

		/// <summary>The part of vector along onNormal; zero if onNormal is zero.</summary>
		public static Vector3 Project(Vector3 vector, Vector3 onNormal)
		{
			float sqrLength = Dot(onNormal, onNormal);
			if (sqrLength < Mathf.Epsilon)
			{
				return zero;
			}
			return onNormal * (Dot(vector, onNormal) / sqrLength);
		}

		/// <summary>The part of vector lying in the plane through the origin with the given normal.</summary>
		public static Vector3 ProjectOnPlane(Vector3 vector, Vector3 planeNormal)
		{
			return vector - Project(vector, planeNormal);
		}

		public static Vector3 operator +(Vector3 a, Vector3 b)
		{
			return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
		}

		public static Vector3 operator -(Vector3 a, Vector3 b)
		{
			return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
		}

		public static Vector3 operator -(Vector3 a)
		{
			return new Vector3(-a.x, -a.y, -a.z);
		}

		public static Vector3 operator *(Vector3 a, float d)
		{
			return new Vector3(a.x * d, a.y * d, a.z * d);
		}

		public static Vector3 operator *(float d, Vector3 a)
		{
			return new Vector3(a.x * d, a.y * d, a.z * d);
		}

		public static Vector3 operator /(Vector3 a, float d)
		{
			return new Vector3(a.x / d, a.y / d, a.z / d);
		}

		/// <summary>Approximate, as in Unity: equal when the difference is shorter than 1e-5.</summary>
		public static bool operator ==(Vector3 lhs, Vector3 rhs)
		{
			float dx = lhs.x - rhs.x;
			float dy = lhs.y - rhs.y;
			float dz = lhs.z - rhs.z;
			return dx * dx + dy * dy + dz * dz < EqualityTolerance;
		}

		public static bool operator !=(Vector3 lhs, Vector3 rhs)
		{
			return !(lhs == rhs);
		}

		/// <summary>Exact, unlike ==.</summary>
		public bool Equals(Vector3 other)
		{
			return x.Equals(other.x) && y.Equals(other.y) && z.Equals(other.z);
		}

		public override bool Equals(object other)
		{
			return other is Vector3 v && Equals(v);
		}

		public override int GetHashCode()
		{
			return HashCode.Combine(x, y, z);
		}

		public override string ToString()
		{
			return string.Format(CultureInfo.InvariantCulture, "({0:F1}, {1:F1}, {2:F1})", x, y, z);
		}
	}
}
