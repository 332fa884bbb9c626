// Stand-in for UnityEngine.UI.InputField (Unity UI, not available here): a single-line text field that takes focus the frame after
// it is selected, clicked or submitted, takes the keys the host types while focused, and raises onEndEdit when the edit ends
// (Return, or the focus lost).
using System;
using System.Text;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	public class InputField : Selectable, IPointerClickHandler, ISubmitHandler
	{
		[Serializable]
		public class SubmitEvent : UnityEvent<string>
		{
		}

		[SerializeField]
		string m_Text = "";
		[SerializeField]
		SubmitEvent m_OnEndEdit = new SubmitEvent();

		[NonSerialized]
		bool m_Focused;
		[NonSerialized]
		bool m_FocusNextFrame;
		[NonSerialized]
		StringBuilder m_Typed = new StringBuilder();

		public string text
		{
			get { return m_Text; }
			set { m_Text = value ?? ""; }
		}

		public SubmitEvent onEndEdit
		{
			get { return m_OnEndEdit; }
			set { m_OnEndEdit = value; }
		}

		public bool isFocused
		{
			get { return m_Focused; }
		}

		// The focus comes at the end of the next frame (LateUpdate), as in Unity.
		public void ActivateInputField()
		{
			if (!IsActive() || !IsInteractable())
				return;
			m_FocusNextFrame = true;
		}

		// Ends the edit: onEndEdit gets the text (when the field is still interactable).
		public void DeactivateInputField()
		{
			if (!m_Focused)
				return;
			m_Focused = false;
			if (IsInteractable())
				m_OnEndEdit.Invoke(m_Text);
		}

		// stand-in's own: keys typed on the keyboard, taken at the end of the next frame if the field then has the focus (and
		// dropped with a warning if not): characters are added to the text, '\b' removes the last one, '\n' (Return) ends the
		// edit, raising onEndEdit, and what follows it is dropped as the field no longer has the focus. A listener that checks
		// the Return key itself (Input.GetKeyDown(KeyCode.Return)) needs the host to press it for that same frame.
		public void Type(string keys)
		{
			m_Typed.Append(keys);
		}

		void LateUpdate()
		{
			if (m_FocusNextFrame)
			{
				m_FocusNextFrame = false;
				if (!m_Focused)
				{
					if (EventSystem.current != null && EventSystem.current.currentSelectedGameObject != gameObject)
						EventSystem.current.SetSelectedGameObject(gameObject);
					m_Focused = true;
				}
			}
			if (m_Typed.Length == 0)
				return;
			string keys = m_Typed.ToString();
			m_Typed.Clear();
			for (int i = 0; i < keys.Length; i++)
			{
				if (!m_Focused)
				{
					Debug.LogWarning("Typed \"" + keys.Substring(i) + "\" into " + name + " without the focus; dropped.");
					return;
				}
				char c = keys[i];
				if (c == '\n')
					DeactivateInputField();
				else if (c == '\b')
				{
					if (m_Text.Length > 0)
						m_Text = m_Text.Substring(0, m_Text.Length - 1);
				}
				else
					m_Text += c;
			}
		}

		public override void OnSelect(BaseEventData eventData)
		{
			base.OnSelect(eventData);
			ActivateInputField();
		}

		public override void OnDeselect(BaseEventData eventData)
		{
			DeactivateInputField();
			base.OnDeselect(eventData);
		}

		public virtual void OnPointerClick(PointerEventData eventData)
		{
			if (eventData.button != PointerEventData.InputButton.Left)
				return;
			ActivateInputField();
		}

		public virtual void OnSubmit(BaseEventData eventData)
		{
			if (!IsActive() || !IsInteractable())
				return;
			if (!isFocused)
				m_FocusNextFrame = true;
		}

		protected override void OnDisable()
		{
			m_Typed.Clear();
			m_FocusNextFrame = false;
			DeactivateInputField();
			base.OnDisable();
		}
	}
}
