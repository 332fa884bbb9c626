// Stand-in for UnityEngine.LayerMask (Unity engine, not available here): Unity's conventions, computed for real.
using System;

namespace UnityEngine
{
	/// <summary>A set of the 32 layers as bits (bit n is layer n).</summary>
	[Serializable]
	public struct LayerMask
	{
		private int m_Mask;

		public int value
		{
			get { return m_Mask; }
			set { m_Mask = value; }
		}

		public static implicit operator int(LayerMask mask)
		{
			return mask.m_Mask;
		}

		public static implicit operator LayerMask(int intVal)
		{
			LayerMask mask;
			mask.m_Mask = intVal;
			return mask;
		}
	}
}
