// Stand-in for UnityEngine.Random (Unity engine, not available here): Unity's conventions, computed for real.
using System;

namespace UnityEngine
{
	/// <summary>Unity's random numbers, from one seeded generator: it starts from seed 0, so runs repeat
	/// exactly, and StandIn.SeedRandom reseeds it.</summary>
	public static class Random
	{
		// value is one of 2^24 + 1 evenly spaced steps from 0 to 1, so both ends can come up, as in Unity.
		private const int ValueSteps = 1 << 24;

		internal static System.Random generator = new System.Random(0);

		/// <summary>A float in [0, 1], both ends included.</summary>
		public static float value
		{
			get { return (float)(generator.Next(0, ValueSteps + 1) / (double)ValueSteps); }
		}

		/// <summary>A float in [min, max], both ends included.</summary>
		public static float Range(float min, float max)
		{
			return min + (max - min) * value;
		}

		/// <summary>An int in [min, max): max is never returned, unless min equals max, which gives min. If min
		/// is above max the result lies in (max, min].</summary>
		public static int Range(int min, int max)
		{
			if (min < max)
			{
				return generator.Next(min, max);
			}
			if (min == max)
			{
				return min;
			}
			return (int)(min - generator.NextInt64(0, (long)min - max));
		}

		/// <summary>A point inside (or on) the sphere of radius 1, evenly spread.</summary>
		public static Vector3 insideUnitSphere
		{
			get
			{
				while (true)
				{
					Vector3 p = new Vector3(Signed(), Signed(), Signed());
					if (p.sqrMagnitude <= 1f)
					{
						return p;
					}
				}
			}
		}

		/// <summary>A point on the sphere of radius 1, evenly spread.</summary>
		public static Vector3 onUnitSphere
		{
			get
			{
				while (true)
				{
					Vector3 p = new Vector3(Signed(), Signed(), Signed());
					float sqr = p.sqrMagnitude;
					if (sqr <= 1f && sqr > 1E-6f)
					{
						return p / (float)Math.Sqrt(sqr);
					}
				}
			}
		}

		/// <summary>A rotation drawn evenly from all rotations.</summary>
		public static Quaternion rotation
		{
			get
			{
				// Three uniform numbers mapped onto the unit 4-sphere (Shoemake's method).
				double u1 = generator.NextDouble();
				double u2 = generator.NextDouble() * 2.0 * Math.PI;
				double u3 = generator.NextDouble() * 2.0 * Math.PI;
				double a = Math.Sqrt(1.0 - u1);
				double b = Math.Sqrt(u1);
				return new Quaternion((float)(a * Math.Sin(u2)), (float)(a * Math.Cos(u2)), (float)(b * Math.Sin(u3)), (float)(b * Math.Cos(u3)));
			}
		}

		// A float in [-1, 1].
		private static float Signed()
		{
			return value * 2f - 1f;
		}
	}
}
