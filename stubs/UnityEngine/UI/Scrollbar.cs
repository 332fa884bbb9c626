// Stand-in for UnityEngine.UI.Scrollbar (Unity UI, not available here): a value between 0 and 1, raising onValueChanged when it
// changes (a ScrollRect listens to it to scroll).
using System;
using UnityEngine.Events;

namespace UnityEngine.UI
{
	public class Scrollbar : Selectable
	{
		[Serializable]
		public class ScrollEvent : UnityEvent<float>
		{
		}

		[SerializeField]
		float m_Value;
		[SerializeField]
		ScrollEvent m_OnValueChanged = new ScrollEvent();

		public float value
		{
			get { return m_Value; }
			set
			{
				float v = Mathf.Clamp01(value);
				if (v == m_Value)
					return;
				m_Value = v;
				m_OnValueChanged.Invoke(v);
			}
		}

		public ScrollEvent onValueChanged
		{
			get { return m_OnValueChanged; }
			set { m_OnValueChanged = value; }
		}
	}
}
