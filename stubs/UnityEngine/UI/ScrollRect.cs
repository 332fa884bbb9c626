// Stand-in for UnityEngine.UI.ScrollRect (Unity UI, not available here): the scroll position computed from where the content's rect
// lies in the ScrollRect's own rect, setting it moves the content; a vertical scrollbar follows it and drives it. No dragging, no
// inertia, no elastic spring back.
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	[RequireComponent(typeof(RectTransform))]
	public class ScrollRect : UIBehaviour
	{
		[SerializeField]
		RectTransform m_Content;
		[SerializeField]
		Scrollbar m_VerticalScrollbar;

		[NonSerialized]
		UnityAction<float> m_OnScrollbar;

		public RectTransform content
		{
			get { return m_Content; }
			set { m_Content = value; }
		}

		public Scrollbar verticalScrollbar
		{
			get { return m_VerticalScrollbar; }
			set
			{
				if (m_VerticalScrollbar != null)
					m_VerticalScrollbar.onValueChanged.RemoveListener(ScrollbarListener);
				m_VerticalScrollbar = value;
				if (m_VerticalScrollbar != null && isActiveAndEnabled)
					m_VerticalScrollbar.onValueChanged.AddListener(ScrollbarListener);
			}
		}

		UnityAction<float> ScrollbarListener
		{
			get
			{
				if (m_OnScrollbar == null)
					m_OnScrollbar = v => SetNormalized(1, v);
				return m_OnScrollbar;
			}
		}

		// 0 is the content's left (bottom) edge at the view's left (bottom) edge, 1 its right (top) edge at the view's right (top).
		public Vector2 normalizedPosition
		{
			get { return new Vector2(GetNormalized(0), GetNormalized(1)); }
			set
			{
				SetNormalized(0, value.x);
				SetNormalized(1, value.y);
			}
		}

		protected override void OnEnable()
		{
			base.OnEnable();
			if (m_VerticalScrollbar != null)
				m_VerticalScrollbar.onValueChanged.AddListener(ScrollbarListener);
		}

		protected override void OnDisable()
		{
			if (m_VerticalScrollbar != null)
				m_VerticalScrollbar.onValueChanged.RemoveListener(ScrollbarListener);
			base.OnDisable();
		}

		// The content's extent along an axis in the view's space, and the view's own.
		void Extents(int axis, out float contentMin, out float contentMax, out float viewMin, out float viewMax)
		{
			RectTransform view = (RectTransform)transform;
			Rect c = m_Content.rect;
			float a = view.InverseTransformPoint(m_Content.TransformPoint(new Vector3(c.xMin, c.yMin, 0f)))[axis];
			float b = view.InverseTransformPoint(m_Content.TransformPoint(new Vector3(c.xMax, c.yMax, 0f)))[axis];
			contentMin = Mathf.Min(a, b);
			contentMax = Mathf.Max(a, b);
			Rect v = view.rect;
			viewMin = axis == 0 ? v.xMin : v.yMin;
			viewMax = axis == 0 ? v.xMax : v.yMax;
		}

		float GetNormalized(int axis)
		{
			if (m_Content == null)
				return 0f;
			float contentMin, contentMax, viewMin, viewMax;
			Extents(axis, out contentMin, out contentMax, out viewMin, out viewMax);
			float hidden = (contentMax - contentMin) - (viewMax - viewMin);
			if (hidden <= 0.0001f)
				return viewMin > contentMin + 0.001f ? 1f : 0f;
			return (viewMin - contentMin) / hidden;
		}

		void SetNormalized(int axis, float value)
		{
			if (m_Content == null)
				return;
			float contentMin, contentMax, viewMin, viewMax;
			Extents(axis, out contentMin, out contentMax, out viewMin, out viewMax);
			float hidden = (contentMax - contentMin) - (viewMax - viewMin);
			float delta = viewMin - value * hidden - contentMin;
			if (Mathf.Abs(delta) > 0.01f)
			{
				Vector3 move = Vector3.zero;
				move[axis] = delta;
				m_Content.position += transform.TransformVector(move);
			}
			if (axis == 1 && m_VerticalScrollbar != null)
				m_VerticalScrollbar.value = GetNormalized(1);
		}
	}
}
