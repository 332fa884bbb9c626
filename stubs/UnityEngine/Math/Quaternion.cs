// Stand-in for UnityEngine.Quaternion (Unity engine, not available here): Unity's conventions, computed for real.
using System;
using System.Globalization;

namespace UnityEngine
{
	/// <summary>A rotation in Unity's left-handed space. Euler angles are degrees, applied Z first, then X,
	/// then Y (rotation = Ry * Rx * Rz); eulerAngles reads them back in [0, 360).</summary>
	[Serializable]
	public struct Quaternion : IEquatable<Quaternion>
	{
		// Two rotations are == when their dot product is above 1 minus this.
		private const float DotTolerance = 0.000001f;

		public float x;
		public float y;
		public float z;
		public float w;

		public Quaternion(float x, float y, float z, float w)
		{
			this.x = x;
			this.y = y;
			this.z = z;
			this.w = w;
		}

		public static Quaternion identity
		{
			get { return new Quaternion(0f, 0f, 0f, 1f); }
		}

		/// <summary>The rotation as Euler angles in degrees, each in [0, 360); x (pitch) comes back within
		/// [0, 90] or [270, 360). Setting it is Euler(value).</summary>
		public Vector3 eulerAngles
		{
			get { return ToEulerDegrees(this); }
			set { this = Euler(value); }
		}

		/// <summary>Rotates z degrees about Z, then x about X, then y about Y (all about the fixed axes).</summary>
		public static Quaternion Euler(float x, float y, float z)
		{
			const double halfDegToRad = Math.PI / 360.0;
			double sx = Math.Sin(x * halfDegToRad), cx = Math.Cos(x * halfDegToRad);
			double sy = Math.Sin(y * halfDegToRad), cy = Math.Cos(y * halfDegToRad);
			double sz = Math.Sin(z * halfDegToRad), cz = Math.Cos(z * halfDegToRad);
			// The product qY * qX * qZ, written out.
			return new Quaternion(
				(float)(cy * sx * cz + sy * cx * sz),
				(float)(sy * cx * cz - cy * sx * sz),
				(float)(cy * cx * sz - sy * sx * cz),
				(float)(cy * cx * cz + sy * sx * sz));
		}

		public static Quaternion Euler(Vector3 euler)
		{
			return Euler(euler.x, euler.y, euler.z);
		}

		/// <summary>The rotation by angle degrees about axis (clockwise looking along the axis, left-handed);
		/// identity if the axis is zero.</summary>
		public static Quaternion AngleAxis(float angle, Vector3 axis)
		{
			double length = Math.Sqrt((double)axis.x * axis.x + (double)axis.y * axis.y + (double)axis.z * axis.z);
			if (length < 1E-6)
			{
				return identity;
			}
			double half = angle * (Math.PI / 360.0);
			double s = Math.Sin(half) / length;
			return new Quaternion((float)(axis.x * s), (float)(axis.y * s), (float)(axis.z * s), (float)Math.Cos(half));
		}

		/// <summary>The opposite rotation.</summary>
		public static Quaternion Inverse(Quaternion rotation)
		{
			float sqrLength = Dot(rotation, rotation);
			if (sqrLength == 0f)
			{
				return rotation;
			}
			float inv = 1f / sqrLength;
			return new Quaternion(-rotation.x * inv, -rotation.y * inv, -rotation.z * inv, rotation.w * inv);
		}

		public static Quaternion LookRotation(Vector3 forward)
		{
			return LookRotation(forward, Vector3.up);
		}

		/// <summary>The rotation whose forward (+Z) is forward and whose up (+Y) leans towards upwards;
		/// identity if forward is zero (Unity logs a warning there).</summary>
		public static Quaternion LookRotation(Vector3 forward, Vector3 upwards)
		{
			Vector3 f = Vector3.Normalize(forward);
			if (f.sqrMagnitude < 0.5f)
			{
				return identity;
			}
			Vector3 r = Vector3.Cross(upwards, f);
			float rLength = r.magnitude;
			if (rLength < 1E-6f)
			{
				// Up is parallel to forward (or zero): turn +Z onto forward by the shortest arc.
				return FromToRotation(Vector3.forward, f);
			}
			r /= rLength;
			Vector3 u = Vector3.Cross(f, r);
			return FromBasis(r, u, f);
		}

		/// <summary>The shortest rotation turning direction fromDirection onto toDirection.</summary>
		public static Quaternion FromToRotation(Vector3 fromDirection, Vector3 toDirection)
		{
			Vector3 from = Vector3.Normalize(fromDirection);
			Vector3 to = Vector3.Normalize(toDirection);
			if (from.sqrMagnitude < 0.5f || to.sqrMagnitude < 0.5f)
			{
				return identity;
			}
			float cos = Vector3.Dot(from, to);
			if (cos < -0.999999f)
			{
				// Opposite: half a turn about any axis perpendicular to from.
				Vector3 axis = Vector3.Cross(Math.Abs(from.x) < 0.9f ? Vector3.right : Vector3.up, from);
				return AngleAxis(180f, axis);
			}
			// Half-angle form: (from x to, 1 + from . to), normalized.
			Vector3 c = Vector3.Cross(from, to);
			return Normalized(new Quaternion(c.x, c.y, c.z, 1f + cos));
		}

		/// <summary>Spherical interpolation the short way round, t clamped to [0, 1].</summary>
		public static Quaternion Slerp(Quaternion a, Quaternion b, float t)
		{
			return SlerpUnclamped(a, b, Mathf.Clamp01(t));
		}

		/// <summary>Component interpolation the short way round, normalized, t clamped to [0, 1]. Faster than
		/// Slerp, and close to it for nearby rotations.</summary>
		public static Quaternion Lerp(Quaternion a, Quaternion b, float t)
		{
			t = Mathf.Clamp01(t);
			if (Dot(a, b) < 0f)
			{
				b = new Quaternion(-b.x, -b.y, -b.z, -b.w);
			}
			return Normalized(new Quaternion(
				a.x + (b.x - a.x) * t,
				a.y + (b.y - a.y) * t,
				a.z + (b.z - a.z) * t,
				a.w + (b.w - a.w) * t));
		}

		/// <summary>Turns from towards to by at most maxDegreesDelta degrees, without overshooting.</summary>
		public static Quaternion RotateTowards(Quaternion from, Quaternion to, float maxDegreesDelta)
		{
			float angle = Angle(from, to);
			if (angle == 0f)
			{
				return to;
			}
			return SlerpUnclamped(from, to, Math.Min(1f, maxDegreesDelta / angle));
		}

		/// <summary>The angle in degrees of the rotation taking a to b, 0 to 180.</summary>
		public static float Angle(Quaternion a, Quaternion b)
		{
			float cos = Math.Min(Math.Abs(Dot(a, b)), 1f);
			if (cos > 1f - DotTolerance)
			{
				return 0f;
			}
			return (float)(Math.Acos(cos) * 2.0 * (180.0 / Math.PI));
		}

		/// <summary>Rotation rhs followed by rotation lhs.</summary>
		public static Quaternion operator *(Quaternion lhs, Quaternion rhs)
		{
			return new Quaternion(
				lhs.w * rhs.x + lhs.x * rhs.w + lhs.y * rhs.z - lhs.z * rhs.y,
				lhs.w * rhs.y + lhs.y * rhs.w + lhs.z * rhs.x - lhs.x * rhs.z,
				lhs.w * rhs.z + lhs.z * rhs.w + lhs.x * rhs.y - lhs.y * rhs.x,
				lhs.w * rhs.w - lhs.x * rhs.x - lhs.y * rhs.y - lhs.z * rhs.z);
		}

		/// <summary>The point rotated.</summary>
		public static Vector3 operator *(Quaternion rotation, Vector3 point)
		{
			// v + w*t + q x t, where t = 2 (q x v), q the vector part.
			float tx = 2f * (rotation.y * point.z - rotation.z * point.y);
			float ty = 2f * (rotation.z * point.x - rotation.x * point.z);
			float tz = 2f * (rotation.x * point.y - rotation.y * point.x);
			return new Vector3(
				point.x + rotation.w * tx + (rotation.y * tz - rotation.z * ty),
				point.y + rotation.w * ty + (rotation.z * tx - rotation.x * tz),
				point.z + rotation.w * tz + (rotation.x * ty - rotation.y * tx));
		}

		/// <summary>Approximate, as in Unity: the same rotation within a tiny tolerance. A quaternion and its
		/// negation (the same rotation) are not ==, as in Unity.</summary>
		public static bool operator ==(Quaternion lhs, Quaternion rhs)
		{
			return Dot(lhs, rhs) > 1f - DotTolerance;
		}

		public static bool operator !=(Quaternion lhs, Quaternion rhs)
		{
			return !(lhs == rhs);
		}

		public bool Equals(Quaternion other)
		{
			return x.Equals(other.x) && y.Equals(other.y) && z.Equals(other.z) && w.Equals(other.w);
		}

		public override bool Equals(object other)
		{
			return other is Quaternion q && Equals(q);
		}

		public override int GetHashCode()
		{
			return HashCode.Combine(x, y, z, w);
		}

		public override string ToString()
		{
			return string.Format(CultureInfo.InvariantCulture, "({0:F1}, {1:F1}, {2:F1}, {3:F1})", x, y, z, w);
		}

		private static float Dot(Quaternion a, Quaternion b)
		{
			return a.x * b.x + a.y * b.y + a.z * b.z + a.w * b.w;
		}

		private static Quaternion Normalized(Quaternion q)
		{
			float length = (float)Math.Sqrt(Dot(q, q));
			if (length < Mathf.Epsilon)
			{
				return identity;
			}
			return new Quaternion(q.x / length, q.y / length, q.z / length, q.w / length);
		}

		private static Quaternion SlerpUnclamped(Quaternion a, Quaternion b, float t)
		{
			double cos = Dot(a, b);
			if (cos < 0.0)
			{
				b = new Quaternion(-b.x, -b.y, -b.z, -b.w);
				cos = -cos;
			}
			double wa, wb;
			if (cos > 0.9999)
			{
				// Nearly the same rotation: the arc is a line.
				wa = 1.0 - t;
				wb = t;
			}
			else
			{
				double angle = Math.Acos(Math.Min(cos, 1.0));
				double sin = Math.Sin(angle);
				wa = Math.Sin((1.0 - t) * angle) / sin;
				wb = Math.Sin(t * angle) / sin;
			}
			return Normalized(new Quaternion(
				(float)(a.x * wa + b.x * wb),
				(float)(a.y * wa + b.y * wb),
				(float)(a.z * wa + b.z * wb),
				(float)(a.w * wa + b.w * wb)));
		}

		// The rotation whose local axes are the orthonormal right, up and forward given (matrix columns).
		private static Quaternion FromBasis(Vector3 r, Vector3 u, Vector3 f)
		{
			double m00 = r.x, m01 = u.x, m02 = f.x;
			double m10 = r.y, m11 = u.y, m12 = f.y;
			double m20 = r.z, m21 = u.z, m22 = f.z;
			double trace = m00 + m11 + m22;
			double qx, qy, qz, qw;
			if (trace > 0.0)
			{
				double s = Math.Sqrt(trace + 1.0) * 2.0;
				qw = 0.25 * s;
				qx = (m21 - m12) / s;
				qy = (m02 - m20) / s;
				qz = (m10 - m01) / s;
			}
			else if (m00 > m11 && m00 > m22)
			{
				double s = Math.Sqrt(1.0 + m00 - m11 - m22) * 2.0;
				qw = (m21 - m12) / s;
				qx = 0.25 * s;
				qy = (m01 + m10) / s;
				qz = (m02 + m20) / s;
			}
			else if (m11 > m22)
			{
				double s = Math.Sqrt(1.0 + m11 - m00 - m22) * 2.0;
				qw = (m02 - m20) / s;
				qx = (m01 + m10) / s;
				qy = 0.25 * s;
				qz = (m12 + m21) / s;
			}
			else
			{
				double s = Math.Sqrt(1.0 + m22 - m00 - m11) * 2.0;
				qw = (m10 - m01) / s;
				qx = (m02 + m20) / s;
				qy = (m12 + m21) / s;
				qz = 0.25 * s;
			}
			return Normalized(new Quaternion((float)qx, (float)qy, (float)qz, (float)qw));
		}

		// Reads Ry * Rx * Rz back out of the rotation matrix: m12 = -sin(x), m02/m22 give y, m10/m11 give z.
		private static Vector3 ToEulerDegrees(Quaternion q)
		{
			double x = q.x, y = q.y, z = q.z, w = q.w;
			double sqrLength = x * x + y * y + z * z + w * w;
			if (sqrLength == 0.0)
			{
				return Vector3.zero;
			}
			double k = 2.0 / sqrLength;
			double m12 = k * (y * z - w * x);
			double sinX = Math.Clamp(-m12, -1.0, 1.0);
			double ex, ey, ez;
			if (Math.Abs(sinX) < 0.9999995)
			{
				double m02 = k * (x * z + w * y);
				double m22 = 1.0 - k * (x * x + y * y);
				double m10 = k * (x * y + w * z);
				double m11 = 1.0 - k * (x * x + z * z);
				ex = Math.Asin(sinX);
				ey = Math.Atan2(m02, m22);
				ez = Math.Atan2(m10, m11);
			}
			else
			{
				// Looking straight up or down: y and z turn about the same axis, so z is taken as 0.
				double m00 = 1.0 - k * (y * y + z * z);
				double m20 = k * (x * z - w * y);
				ex = sinX > 0.0 ? Math.PI / 2.0 : -Math.PI / 2.0;
				ey = Math.Atan2(-m20, m00);
				ez = 0.0;
			}
			const double radToDeg = 180.0 / Math.PI;
			return new Vector3(WrapDegrees(ex * radToDeg), WrapDegrees(ey * radToDeg), WrapDegrees(ez * radToDeg));
		}

		private static float WrapDegrees(double degrees)
		{
			degrees %= 360.0;
			if (degrees < 0.0)
			{
				degrees += 360.0;
			}
			float wrapped = (float)degrees;
			return wrapped >= 360f ? 0f : wrapped;
		}
	}
}
