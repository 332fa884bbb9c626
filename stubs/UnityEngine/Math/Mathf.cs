// Stand-in for UnityEngine.Mathf (Unity engine, not available here): Unity's conventions, computed for real.
using System;

namespace UnityEngine
{
	/// <summary>Float maths as Unity offers it: degrees and radians constants, clamped lerps, damping,
	/// and 2D Perlin noise.</summary>
	public struct Mathf
	{
		public const float PI = 3.14159274f;
		public const float Deg2Rad = PI * 2f / 360f;
		public const float Rad2Deg = 1f / Deg2Rad;

		/// <summary>The smallest positive float, as on desktop Unity.</summary>
		public static readonly float Epsilon = float.Epsilon;

		public static float Sin(float f)
		{
			return (float)Math.Sin(f);
		}

		public static float Cos(float f)
		{
			return (float)Math.Cos(f);
		}

		public static float Tan(float f)
		{
			return (float)Math.Tan(f);
		}

		public static float Acos(float f)
		{
			return (float)Math.Acos(f);
		}

		public static float Atan2(float y, float x)
		{
			return (float)Math.Atan2(y, x);
		}

		public static float Sqrt(float f)
		{
			return (float)Math.Sqrt(f);
		}

		public static float Abs(float f)
		{
			return Math.Abs(f);
		}

		/// <summary>1 for zero or more, -1 below zero.</summary>
		public static float Sign(float f)
		{
			return f >= 0f ? 1f : -1f;
		}

		/// <summary>The signed turn in degrees, in (-180, 180], that takes the angle current to the angle target.</summary>
		public static float DeltaAngle(float current, float target)
		{
			float delta = (target - current) % 360f;
			if (delta <= -180f)
			{
				delta += 360f;
			}
			else if (delta > 180f)
			{
				delta -= 360f;
			}
			return delta;
		}

		public static float Min(float a, float b)
		{
			return a < b ? a : b;
		}

		public static float Max(float a, float b)
		{
			return a > b ? a : b;
		}

		public static float Pow(float f, float p)
		{
			return (float)Math.Pow(f, p);
		}

		public static float Exp(float power)
		{
			return (float)Math.Exp(power);
		}

		/// <summary>Natural logarithm: 0 gives negative infinity, a negative value NaN.</summary>
		public static float Log(float f)
		{
			return (float)Math.Log(f);
		}

		public static float Floor(float f)
		{
			return (float)Math.Floor(f);
		}

		/// <summary>Rounds half to even, as Unity does (2.5 gives 2, 3.5 gives 4).</summary>
		public static float Round(float f)
		{
			return (float)Math.Round(f);
		}

		public static int RoundToInt(float f)
		{
			return (int)Math.Round(f);
		}

		public static int CeilToInt(float f)
		{
			return (int)Math.Ceiling(f);
		}

		public static float Clamp(float value, float min, float max)
		{
			if (value < min)
			{
				return min;
			}
			if (value > max)
			{
				return max;
			}
			return value;
		}

		public static float Clamp01(float value)
		{
			return Clamp(value, 0f, 1f);
		}

		/// <summary>Linear interpolation with t clamped to [0, 1].</summary>
		public static float Lerp(float a, float b, float t)
		{
			return a + (b - a) * Clamp01(t);
		}

		public static float LerpUnclamped(float a, float b, float t)
		{
			return a + (b - a) * t;
		}

		/// <summary>Moves current toward target as a spring, critically damped so that it settles in about smoothTime
		/// seconds without swinging about, stepped exactly over deltaTime. The spring pulls from no further away than
		/// maxSpeed * smoothTime, and a step that would carry it past the target stops on it.</summary>
		public static float SmoothDamp(float current, float target, ref float currentVelocity, float smoothTime, float maxSpeed, float deltaTime)
		{
			// For the offset x from the target, x'' = -w*w*x - 2*w*x' with w = 2 / smoothTime. From x0 and v0, after t:
			// x = (x0 + k*t) * e^(-w*t) and v = (v0 - w*k*t) * e^(-w*t), where k = v0 + w*x0.
			double w = 2.0 / smoothTime;
			double x0 = Math.Clamp(current - target, -maxSpeed * smoothTime, maxSpeed * smoothTime);
			double k = currentVelocity + w * x0;
			double fade = Math.Exp(-w * deltaTime);
			double next = current - x0 + (x0 + k * deltaTime) * fade;
			currentVelocity = (float)((currentVelocity - w * k * deltaTime) * fade);
			if ((current - target) * (next - target) < 0.0)
			{
				currentVelocity = 0f;
				return target;
			}
			return (float)next;
		}

		/// <summary>From linear to gamma (display) space: the power 1/2.2 of the value, 0 for none or less.</summary>
		public static float LinearToGammaSpace(float value)
		{
			return value > 0f ? (float)Math.Pow(value, 1.0 / 2.2) : 0f;
		}

		/// <summary>2D gradient (Perlin) noise in [0, 1]: smooth, repeats every 256 units, 0.5 at whole
		/// coordinates, the same field on every run.</summary>
		public static float PerlinNoise(float x, float y)
		{
			double floorX = Math.Floor(x);
			double floorY = Math.Floor(y);
			int cellX = (int)((long)floorX & 255);
			int cellY = (int)((long)floorY & 255);
			double fx = x - floorX;
			double fy = y - floorY;

			int[] perm = NoisePermutation;
			int left = perm[cellX];
			int right = perm[cellX + 1];
			double n00 = NoiseGradient(perm[left + cellY], fx, fy);
			double n10 = NoiseGradient(perm[right + cellY], fx - 1.0, fy);
			double n01 = NoiseGradient(perm[left + cellY + 1], fx, fy - 1.0);
			double n11 = NoiseGradient(perm[right + cellY + 1], fx - 1.0, fy - 1.0);

			double u = NoiseFade(fx);
			double v = NoiseFade(fy);
			double bottom = n00 + (n10 - n00) * u;
			double top = n01 + (n11 - n01) * u;
			double n = bottom + (top - bottom) * v;

			// With unit gradients, 2D gradient noise stays within +-sqrt(1/2).
			double scaled = 0.5 + n * Math.Sqrt(0.5);
			return (float)Math.Clamp(scaled, 0.0, 1.0);
		}

		private static readonly int[] NoisePermutation = BuildNoisePermutation();

		// A shuffle of 0..255 by a fixed linear congruential sequence, stored twice so lookups need no wrap.
		private static int[] BuildNoisePermutation()
		{
			int[] order = new int[256];
			for (int i = 0; i < 256; i++)
			{
				order[i] = i;
			}
			uint state = 2463534242u;
			for (int i = 255; i > 0; i--)
			{
				state = state * 1664525u + 1013904223u;
				int j = (int)((state >> 8) % (uint)(i + 1));
				int swap = order[i];
				order[i] = order[j];
				order[j] = swap;
			}
			int[] doubled = new int[512];
			for (int i = 0; i < 512; i++)
			{
				doubled[i] = order[i & 255];
			}
			return doubled;
		}

		private static double NoiseFade(double t)
		{
			return t * t * t * (t * (t * 6.0 - 15.0) + 10.0);
		}

		// Dot of one of eight unit directions (axes and diagonals) with the offset from the cell corner.
		private static double NoiseGradient(int hash, double dx, double dy)
		{
			const double diagonal = 0.70710678118654752;
			switch (hash & 7)
			{
				case 0: return dx;
				case 1: return -dx;
				case 2: return dy;
				case 3: return -dy;
				case 4: return (dx + dy) * diagonal;
				case 5: return (dx - dy) * diagonal;
				case 6: return (-dx + dy) * diagonal;
				default: return (-dx - dy) * diagonal;
			}
		}
	}
}
