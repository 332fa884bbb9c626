// Stand-in for Perlin (the noise class from Unity's procedural examples, not available here), written anew: 3D gradient
// noise on the integer lattice, with a permutation table shuffled by a fixed-seed System.Random, gradients towards the
// twelve edges of a cube and a quintic fade; values lie around [-1, 1] and are 0 at every lattice point.
using System;

public class Perlin
{
	static readonly int[,] s_Gradients =
	{
		{ 1, 1, 0 }, { -1, 1, 0 }, { 1, -1, 0 }, { -1, -1, 0 },
		{ 1, 0, 1 }, { -1, 0, 1 }, { 1, 0, -1 }, { -1, 0, -1 },
		{ 0, 1, 1 }, { 0, -1, 1 }, { 0, 1, -1 }, { 0, -1, -1 }
	};

	readonly int[] m_Permutation = new int[512];

	public Perlin()
	{
		Random random = new Random(1977);
		int[] table = new int[256];
		for (int i = 0; i < 256; i++)
			table[i] = i;
		for (int i = 255; i > 0; i--)
		{
			int j = random.Next(i + 1);
			int swap = table[i];
			table[i] = table[j];
			table[j] = swap;
		}
		for (int i = 0; i < 512; i++)
			m_Permutation[i] = table[i & 255];
	}

	public float Noise(float x, float y, float z)
	{
		double fx = Math.Floor(x), fy = Math.Floor(y), fz = Math.Floor(z);
		int cx = (int)fx & 255, cy = (int)fy & 255, cz = (int)fz & 255;
		double dx = x - fx, dy = y - fy, dz = z - fz;
		double u = Fade(dx), v = Fade(dy), w = Fade(dz);

		double result = 0;
		for (int corner = 0; corner < 8; corner++)
		{
			int ox = corner & 1, oy = (corner >> 1) & 1, oz = (corner >> 2) & 1;
			int hash = m_Permutation[m_Permutation[m_Permutation[cx + ox] + cy + oy] + cz + oz] % 12;
			double dot = s_Gradients[hash, 0] * (dx - ox) + s_Gradients[hash, 1] * (dy - oy) + s_Gradients[hash, 2] * (dz - oz);
			double weight = (ox == 1 ? u : 1 - u) * (oy == 1 ? v : 1 - v) * (oz == 1 ? w : 1 - w);
			result += weight * dot;
		}
		return (float)result;
	}

	static double Fade(double t)
	{
		return t * t * t * (t * (t * 6 - 15) + 10);
	}
}
