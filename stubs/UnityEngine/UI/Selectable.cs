// Stand-in for UnityEngine.UI.Selectable, Navigation and ColorBlock (Unity UI, not available here): whether a control takes input
// (its own flag and the CanvasGroups above it), selecting it through the EventSystem, and moving the selection to a neighbour.
using System;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	[Serializable]
	public struct Navigation
	{
		public enum Mode { None = 0, Horizontal = 1, Vertical = 2, Automatic = 3, Explicit = 4 }

		[SerializeField]
		Mode m_Mode;
		[SerializeField]
		Selectable m_SelectOnUp;
		[SerializeField]
		Selectable m_SelectOnDown;
		[SerializeField]
		Selectable m_SelectOnLeft;
		[SerializeField]
		Selectable m_SelectOnRight;

		public Mode mode
		{
			get { return m_Mode; }
			set { m_Mode = value; }
		}

		public Selectable selectOnUp
		{
			get { return m_SelectOnUp; }
			set { m_SelectOnUp = value; }
		}

		public Selectable selectOnDown
		{
			get { return m_SelectOnDown; }
			set { m_SelectOnDown = value; }
		}

		public Selectable selectOnLeft
		{
			get { return m_SelectOnLeft; }
			set { m_SelectOnLeft = value; }
		}

		public Selectable selectOnRight
		{
			get { return m_SelectOnRight; }
			set { m_SelectOnRight = value; }
		}

		public static Navigation defaultNavigation
		{
			get
			{
				Navigation n = new Navigation();
				n.m_Mode = Mode.Automatic;
				return n;
			}
		}
	}

	[Serializable]
	public struct ColorBlock
	{
		[SerializeField]
		Color m_NormalColor;
		[SerializeField]
		Color m_HighlightedColor;
		[SerializeField]
		Color m_PressedColor;
		[SerializeField]
		Color m_DisabledColor;
		[SerializeField]
		float m_ColorMultiplier;

		public Color normalColor
		{
			get { return m_NormalColor; }
			set { m_NormalColor = value; }
		}

		public Color highlightedColor
		{
			get { return m_HighlightedColor; }
			set { m_HighlightedColor = value; }
		}

		public Color pressedColor
		{
			get { return m_PressedColor; }
			set { m_PressedColor = value; }
		}

		public Color disabledColor
		{
			get { return m_DisabledColor; }
			set { m_DisabledColor = value; }
		}

		public float colorMultiplier
		{
			get { return m_ColorMultiplier; }
			set { m_ColorMultiplier = value; }
		}

		// Unity's defaults for a new control.
		public static ColorBlock defaultColorBlock
		{
			get
			{
				ColorBlock c = new ColorBlock();
				c.m_NormalColor = new Color(1f, 1f, 1f, 1f);
				c.m_HighlightedColor = new Color(245f / 255f, 245f / 255f, 245f / 255f, 1f);
				c.m_PressedColor = new Color(200f / 255f, 200f / 255f, 200f / 255f, 1f);
				c.m_DisabledColor = new Color(200f / 255f, 200f / 255f, 200f / 255f, 128f / 255f);
				c.m_ColorMultiplier = 1f;
				return c;
			}
		}
	}

	public class Selectable : UIBehaviour, IMoveHandler, IPointerDownHandler, IPointerUpHandler, IPointerEnterHandler, IPointerExitHandler, ISelectHandler, IDeselectHandler
	{
		[SerializeField]
		Navigation m_Navigation = Navigation.defaultNavigation;
		[SerializeField]
		ColorBlock m_Colors = ColorBlock.defaultColorBlock;
		[SerializeField]
		bool m_Interactable = true;

		public Navigation navigation
		{
			get { return m_Navigation; }
			set { m_Navigation = value; }
		}

		public ColorBlock colors
		{
			get { return m_Colors; }
			set { m_Colors = value; }
		}

		// Turning it off while it is selected clears the selection, as Unity does.
		public bool interactable
		{
			get { return m_Interactable; }
			set
			{
				if (m_Interactable == value)
					return;
				m_Interactable = value;
				if (!value && EventSystem.current != null && EventSystem.current.currentSelectedGameObject == gameObject)
					EventSystem.current.SetSelectedGameObject(null);
			}
		}

		// Its own flag, and no enabled CanvasGroup above it (itself included) with interactable off.
		public virtual bool IsInteractable()
		{
			if (!m_Interactable)
				return false;
			for (Transform t = transform; t != null; t = t.parent)
			{
				foreach (CanvasGroup group in t.GetComponents<CanvasGroup>())
				{
					if (group.enabled && !group.interactable)
						return false;
				}
			}
			return true;
		}

		public virtual void Select()
		{
			if (EventSystem.current == null || EventSystem.current.m_Changing)
				return;
			EventSystem.current.SetSelectedGameObject(gameObject);
		}

		public virtual Selectable FindSelectableOnLeft()
		{
			return FindSelectable(MoveDirection.Left);
		}

		public virtual Selectable FindSelectableOnRight()
		{
			return FindSelectable(MoveDirection.Right);
		}

		public virtual Selectable FindSelectableOnUp()
		{
			return FindSelectable(MoveDirection.Up);
		}

		public virtual Selectable FindSelectableOnDown()
		{
			return FindSelectable(MoveDirection.Down);
		}

		// The neighbour a move selects. Explicit navigation names it. Otherwise (Unity picks the nearest control on screen that
		// way; here there is no layout) it is the next (Down, Right) or previous (Up, Left) active, interactable control whose
		// navigation is not None, in hierarchy order under the topmost Canvas above this one, without wrapping around;
		// Horizontal navigation moves only left and right, Vertical only up and down, None not at all.
		Selectable FindSelectable(MoveDirection direction)
		{
			Navigation nav = m_Navigation;
			if (nav.mode == Navigation.Mode.Explicit)
			{
				switch (direction)
				{
					case MoveDirection.Up:
						return nav.selectOnUp;
					case MoveDirection.Down:
						return nav.selectOnDown;
					case MoveDirection.Left:
						return nav.selectOnLeft;
					case MoveDirection.Right:
						return nav.selectOnRight;
				}
				return null;
			}
			bool horizontal = direction == MoveDirection.Left || direction == MoveDirection.Right;
			if (nav.mode == Navigation.Mode.None || (horizontal && nav.mode == Navigation.Mode.Vertical) || (!horizontal && nav.mode == Navigation.Mode.Horizontal))
				return null;
			Transform root = transform.root;
			Canvas[] canvases = GetComponentsInParent<Canvas>(true);
			if (canvases.Length > 0)
				root = canvases[canvases.Length - 1].transform;
			Selectable[] all = root.GetComponentsInChildren<Selectable>();
			int index = Array.IndexOf(all, this);
			if (index < 0)
				return null;
			int step = direction == MoveDirection.Down || direction == MoveDirection.Right ? 1 : -1;
			for (int i = index + step; i >= 0 && i < all.Length; i += step)
			{
				Selectable s = all[i];
				if (s.IsActive() && s.IsInteractable() && s.navigation.mode != Navigation.Mode.None)
					return s;
			}
			return null;
		}

		protected void Navigate(AxisEventData eventData, Selectable sel)
		{
			if (sel != null && sel.IsActive())
				eventData.selectedObject = sel.gameObject;
		}

		public virtual void OnMove(AxisEventData eventData)
		{
			switch (eventData.moveDir)
			{
				case MoveDirection.Left:
					Navigate(eventData, FindSelectableOnLeft());
					break;
				case MoveDirection.Right:
					Navigate(eventData, FindSelectableOnRight());
					break;
				case MoveDirection.Up:
					Navigate(eventData, FindSelectableOnUp());
					break;
				case MoveDirection.Down:
					Navigate(eventData, FindSelectableOnDown());
					break;
			}
		}

		// A press selects the control, unless it takes no input or has no navigation.
		public virtual void OnPointerDown(PointerEventData eventData)
		{
			if (eventData.button != PointerEventData.InputButton.Left)
				return;
			if (IsInteractable() && navigation.mode != Navigation.Mode.None && EventSystem.current != null)
				EventSystem.current.SetSelectedGameObject(gameObject, eventData);
		}

		// The rest only change how the control is drawn in Unity.
		public virtual void OnPointerUp(PointerEventData eventData)
		{
		}

		public virtual void OnPointerEnter(PointerEventData eventData)
		{
		}

		public virtual void OnPointerExit(PointerEventData eventData)
		{
		}

		public virtual void OnSelect(BaseEventData eventData)
		{
		}

		public virtual void OnDeselect(BaseEventData eventData)
		{
		}
	}
}
