// Stand-in for UnityEngine.EventSystems.EventSystem (Unity UI, not available here): the current selection with its select and
// deselect events; the host's own calls stand in for the input module (submit, navigation moves and mouse clicks).
using System;
using System.Collections.Generic;

namespace UnityEngine.EventSystems
{
	public class EventSystem : UIBehaviour
	{
		static readonly List<EventSystem> s_Systems = new List<EventSystem>();

		[NonSerialized]
		GameObject m_CurrentSelected;
		// True while a selection change sends its events; a Selectable's Select asks for none then.
		[NonSerialized]
		internal bool m_Changing;
		[NonSerialized]
		GameObject m_PointerOver;

		static EventSystem()
		{
			StandIn.Resetting += () => s_Systems.Clear();
		}

		// The first enabled event system.
		public static EventSystem current
		{
			get { return s_Systems.Count > 0 ? s_Systems[0] : null; }
		}

		public GameObject currentSelectedGameObject
		{
			get { return m_CurrentSelected; }
		}

		protected override void OnEnable()
		{
			base.OnEnable();
			s_Systems.Add(this);
		}

		protected override void OnDisable()
		{
			s_Systems.Remove(this);
			base.OnDisable();
		}

		public void SetSelectedGameObject(GameObject selected)
		{
			SetSelectedGameObject(selected, new BaseEventData(this));
		}

		// Sends OnDeselect to the previous selection's handlers and OnSelect to the new one's; selecting the same object again
		// sends nothing.
		public void SetSelectedGameObject(GameObject selected, BaseEventData pointer)
		{
			if (m_Changing)
			{
				Debug.LogError("Cannot select " + selected + " from a select or deselect handler: the selection is still changing.");
				return;
			}
			if (selected == m_CurrentSelected)
				return;
			m_Changing = true;
			try
			{
				ExecuteEvents.Execute(m_CurrentSelected, pointer, ExecuteEvents.deselectHandler);
				m_CurrentSelected = selected;
				ExecuteEvents.Execute(m_CurrentSelected, pointer, ExecuteEvents.selectHandler);
			}
			finally
			{
				m_Changing = false;
			}
		}

		// stand-in's own: the input module's submit press (Unity's "Submit" button), sent to the selected object: a selected
		// Button is clicked, an InputField takes focus. True when something handled it.
		public bool Submit()
		{
			return ExecuteEvents.Execute(m_CurrentSelected, new BaseEventData(this), ExecuteEvents.submitHandler);
		}

		// stand-in's own: the input module's move (arrow keys, d-pad), sent to the selected object; a Selectable then selects
		// its neighbour that way (see Selectable.FindSelectable) and a Slider moves its value left and right. Nothing happens
		// when nothing is selected, as in Unity. True when something handled it.
		public bool Navigate(MoveDirection direction)
		{
			AxisEventData data = new AxisEventData(this);
			data.moveDir = direction;
			return ExecuteEvents.Execute(m_CurrentSelected, data, ExecuteEvents.moveHandler);
		}

		// stand-in's own: a left mouse click on the target as the mouse would make it: the pointer moves onto it (exit and
		// enter), then down (which drops a selection elsewhere and lets a Selectable select itself), up and click, each sent to
		// the first object from the target upwards that handles it. False, with a warning saying why, when the pointer could
		// not reach the target: it must be active, every Canvas above it enabled, the nearest Canvas must hold an enabled
		// raycaster (GraphicRaycaster), and no enabled CanvasGroup above it may have blocksRaycasts off.
		public bool Click(GameObject target)
		{
			string why = Unreachable(target);
			if (why != null)
			{
				Debug.LogWarning("Click on " + (target == null ? "null" : target.name) + " does not reach it: " + why);
				return false;
			}
			PointerEventData data = new PointerEventData(this);
			data.button = PointerEventData.InputButton.Left;
			MovePointer(target, data);
			if (ExecuteEvents.GetEventHandler<ISelectHandler>(target) != m_CurrentSelected)
				SetSelectedGameObject(null, data);
			GameObject pressed = ExecuteEvents.ExecuteHierarchy(target, data, ExecuteEvents.pointerDownHandler);
			if (pressed == null)
				pressed = ExecuteEvents.GetEventHandler<IPointerClickHandler>(target);
			data.pointerPress = pressed;
			ExecuteEvents.Execute(pressed, data, ExecuteEvents.pointerUpHandler);
			if (pressed != null && pressed == ExecuteEvents.GetEventHandler<IPointerClickHandler>(target))
				ExecuteEvents.Execute(pressed, data, ExecuteEvents.pointerClickHandler);
			data.pointerPress = null;
			return true;
		}

		static string Unreachable(GameObject target)
		{
			if (target == null)
				return "it does not exist";
			if (!target.activeInHierarchy)
				return "it is inactive";
			Canvas nearest = null;
			for (Transform t = target.transform; t != null; t = t.parent)
			{
				foreach (CanvasGroup group in t.GetComponents<CanvasGroup>())
				{
					if (group.enabled && !group.blocksRaycasts)
						return "the CanvasGroup on " + t.name + " does not block raycasts";
				}
				Canvas canvas = t.GetComponent<Canvas>();
				if (canvas == null)
					continue;
				if (!canvas.enabled)
					return "the Canvas on " + t.name + " is disabled";
				if (nearest == null)
					nearest = canvas;
			}
			if (nearest == null)
				return "it is on no Canvas";
			BaseRaycaster raycaster = nearest.GetComponent<BaseRaycaster>();
			if (raycaster == null || !raycaster.isActiveAndEnabled)
				return "the Canvas on " + nearest.name + " has no enabled raycaster";
			return null;
		}

		// The pointer leaves the objects it was over up to the root shared with the new one, and enters the new ones.
		void MovePointer(GameObject over, PointerEventData data)
		{
			GameObject old = m_PointerOver;
			if (old == over)
				return;
			Transform common = null;
			if (old != null)
			{
				for (Transform t = over.transform; t != null && common == null; t = t.parent)
				{
					if (old.transform.IsChildOf(t))
						common = t;
				}
				for (Transform t = old.transform; t != null && t != common; t = t.parent)
					ExecuteEvents.Execute(t.gameObject, data, ExecuteEvents.pointerExitHandler);
			}
			m_PointerOver = over;
			data.pointerEnter = over;
			for (Transform t = over.transform; t != null && t != common; t = t.parent)
				ExecuteEvents.Execute(t.gameObject, data, ExecuteEvents.pointerEnterHandler);
		}
	}
}
