// Stand-in for UnityEngine.UI.Slider (Unity UI, not available here): a value kept between minValue and maxValue (whole numbers when
// asked), raising onValueChanged when it changes; a left or right move steps it, as on a horizontal slider.
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	public class Slider : Selectable
	{
		[Serializable]
		public class SliderEvent : UnityEvent<float>
		{
		}

		[SerializeField]
		float m_MinValue;
		[SerializeField]
		float m_MaxValue = 1f;
		[SerializeField]
		bool m_WholeNumbers;
		[SerializeField]
		float m_Value;
		[SerializeField]
		SliderEvent m_OnValueChanged = new SliderEvent();

		public float minValue
		{
			get { return m_MinValue; }
			set
			{
				m_MinValue = value;
				Set(m_Value);
			}
		}

		public float maxValue
		{
			get { return m_MaxValue; }
			set
			{
				m_MaxValue = value;
				Set(m_Value);
			}
		}

		public bool wholeNumbers
		{
			get { return m_WholeNumbers; }
			set
			{
				m_WholeNumbers = value;
				Set(m_Value);
			}
		}

		public float value
		{
			get { return m_WholeNumbers ? Mathf.Round(m_Value) : m_Value; }
			set { Set(value); }
		}

		public SliderEvent onValueChanged
		{
			get { return m_OnValueChanged; }
			set { m_OnValueChanged = value; }
		}

		void Set(float input)
		{
			float v = Mathf.Clamp(input, m_MinValue, m_MaxValue);
			if (m_WholeNumbers)
				v = Mathf.Round(v);
			if (v == m_Value)
				return;
			m_Value = v;
			m_OnValueChanged.Invoke(v);
		}

		// A step is 1 for whole numbers, else a tenth of the range. Left and right step the value unless explicit navigation
		// names a neighbour that way; up and down navigate.
		public override void OnMove(AxisEventData eventData)
		{
			bool left = eventData.moveDir == MoveDirection.Left;
			if (!IsActive() || !IsInteractable() || (!left && eventData.moveDir != MoveDirection.Right))
			{
				base.OnMove(eventData);
				return;
			}
			if (navigation.mode == Navigation.Mode.Explicit && (left ? navigation.selectOnLeft : navigation.selectOnRight) != null)
			{
				base.OnMove(eventData);
				return;
			}
			float step = m_WholeNumbers ? 1f : (m_MaxValue - m_MinValue) * 0.1f;
			Set(value + (left ? -step : step));
		}
	}
}
