// Stand-in for UnityEngine.AnimatorStateInfo (Unity engine, not available here): the hashes and time of a layer's state.
namespace UnityEngine
{
	public struct AnimatorStateInfo
	{
		int m_FullPath;
		int m_ShortName;
		int m_Tag;
		float m_NormalizedTime;
		float m_Length;

		internal AnimatorStateInfo(int fullPath, int shortName, int tag, float normalizedTime, float length)
		{
			m_FullPath = fullPath;
			m_ShortName = shortName;
			m_Tag = tag;
			m_NormalizedTime = normalizedTime;
			m_Length = length;
		}

		public int fullPathHash
		{
			get { return m_FullPath; }
		}

		public int shortNameHash
		{
			get { return m_ShortName; }
		}

		public int tagHash
		{
			get { return m_Tag; }
		}

		public float normalizedTime
		{
			get { return m_NormalizedTime; }
		}

		public float length
		{
			get { return m_Length; }
		}

		// The state's short name or its full path ("Layer.State", "Layer.SubMachine.State").
		public bool IsName(string name)
		{
			int hash = Animator.StringToHash(name);
			return hash == m_FullPath || hash == m_ShortName;
		}

		public bool IsTag(string tag)
		{
			return Animator.StringToHash(tag) == m_Tag;
		}
	}
}
