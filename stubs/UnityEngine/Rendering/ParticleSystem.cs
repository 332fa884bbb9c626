// Stand-in for UnityEngine.ParticleSystem (Unity engine, not available here): settings kept and modules as handles that write through to their system; nothing is simulated, so particles set on it are not kept.
using System;

namespace UnityEngine
{
	// Unity gives every particle system its renderer.
	[RequireComponent(typeof(ParticleSystemRenderer))]
	public sealed class ParticleSystem : Component
	{
		MinMaxGradient m_StartColor = new MinMaxGradient(Color.white);

		public MainModule main
		{
			get { return new MainModule(this); }
		}

		public void SetParticles(Particle[] particles, int size)
		{
		}

		// A handle on its system, as in Unity: a copy of it still writes to the system.
		public struct MainModule
		{
			readonly ParticleSystem m_System;

			internal MainModule(ParticleSystem system)
			{
				m_System = system;
			}

			public MinMaxGradient startColor
			{
				get { return m_System.m_StartColor; }
				set { m_System.m_StartColor = value; }
			}
		}

		[Serializable]
		public struct MinMaxGradient
		{
			Color m_Color;

			public MinMaxGradient(Color color)
			{
				m_Color = color;
			}

			public Color color
			{
				get { return m_Color; }
				set { m_Color = value; }
			}

			public static implicit operator MinMaxGradient(Color color)
			{
				return new MinMaxGradient(color);
			}
		}

		public struct Particle
		{
			Vector3 m_Position;
			float m_StartSize;
			Color32 m_StartColor;

			public Vector3 position
			{
				get { return m_Position; }
				set { m_Position = value; }
			}

			public float startSize
			{
				get { return m_StartSize; }
				set { m_StartSize = value; }
			}

			public Color32 startColor
			{
				get { return m_StartColor; }
				set { m_StartColor = value; }
			}
		}
	}
}
