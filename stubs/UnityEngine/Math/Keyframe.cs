// Stand-in for UnityEngine.Keyframe (Unity engine, not available here): Unity's conventions, computed for real.
using System;

namespace UnityEngine
{
	/// <summary>One key of an AnimationCurve: a value at a time, with the slopes arriving and leaving.</summary>
	[Serializable]
	public struct Keyframe
	{
		private float m_Time;
		private float m_Value;
		private float m_InTangent;
		private float m_OutTangent;

		/// <summary>Both tangents 0: the curve is flat at this key.</summary>
		public Keyframe(float time, float value)
		{
			m_Time = time;
			m_Value = value;
			m_InTangent = 0f;
			m_OutTangent = 0f;
		}

		public Keyframe(float time, float value, float inTangent, float outTangent)
		{
			m_Time = time;
			m_Value = value;
			m_InTangent = inTangent;
			m_OutTangent = outTangent;
		}

		public float time
		{
			get { return m_Time; }
			set { m_Time = value; }
		}

		public float value
		{
			get { return m_Value; }
			set { m_Value = value; }
		}

		/// <summary>The slope (value per time) as the curve arrives at this key.</summary>
		public float inTangent
		{
			get { return m_InTangent; }
			set { m_InTangent = value; }
		}

		/// <summary>The slope (value per time) as the curve leaves this key.</summary>
		public float outTangent
		{
			get { return m_OutTangent; }
			set { m_OutTangent = value; }
		}
	}
}
