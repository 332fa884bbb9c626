// Stand-in for UnityEngine.EventSystems.ExecuteEvents (Unity UI, not available here): sends a UI event to the components of
// a GameObject that handle it.
using System;
using System.Collections.Generic;

namespace UnityEngine.EventSystems
{
	public static class ExecuteEvents
	{
		public delegate void EventFunction<T1>(T1 handler, BaseEventData eventData);

		static T Validate<T>(BaseEventData data) where T : class
		{
			T valid = data as T;
			if (valid == null)
				throw new ArgumentException("The handler wants " + typeof(T).Name + " event data but was given " + (data == null ? "null" : data.GetType().Name) + ".");
			return valid;
		}

		static readonly EventFunction<IPointerEnterHandler> s_PointerEnter = (h, d) => h.OnPointerEnter(Validate<PointerEventData>(d));
		static readonly EventFunction<IPointerExitHandler> s_PointerExit = (h, d) => h.OnPointerExit(Validate<PointerEventData>(d));
		static readonly EventFunction<IPointerDownHandler> s_PointerDown = (h, d) => h.OnPointerDown(Validate<PointerEventData>(d));
		static readonly EventFunction<IPointerUpHandler> s_PointerUp = (h, d) => h.OnPointerUp(Validate<PointerEventData>(d));
		static readonly EventFunction<IPointerClickHandler> s_PointerClick = (h, d) => h.OnPointerClick(Validate<PointerEventData>(d));
		static readonly EventFunction<ISelectHandler> s_Select = (h, d) => h.OnSelect(d);
		static readonly EventFunction<IDeselectHandler> s_Deselect = (h, d) => h.OnDeselect(d);
		static readonly EventFunction<ISubmitHandler> s_Submit = (h, d) => h.OnSubmit(d);
		static readonly EventFunction<IMoveHandler> s_Move = (h, d) => h.OnMove(Validate<AxisEventData>(d));

		public static EventFunction<IPointerEnterHandler> pointerEnterHandler
		{
			get { return s_PointerEnter; }
		}

		public static EventFunction<IPointerExitHandler> pointerExitHandler
		{
			get { return s_PointerExit; }
		}

		public static EventFunction<IPointerDownHandler> pointerDownHandler
		{
			get { return s_PointerDown; }
		}

		public static EventFunction<IPointerUpHandler> pointerUpHandler
		{
			get { return s_PointerUp; }
		}

		public static EventFunction<IPointerClickHandler> pointerClickHandler
		{
			get { return s_PointerClick; }
		}

		public static EventFunction<ISelectHandler> selectHandler
		{
			get { return s_Select; }
		}

		public static EventFunction<IDeselectHandler> deselectHandler
		{
			get { return s_Deselect; }
		}

		public static EventFunction<ISubmitHandler> submitHandler
		{
			get { return s_Submit; }
		}

		public static EventFunction<IMoveHandler> moveHandler
		{
			get { return s_Move; }
		}

		// The components of an active GameObject that implement T, behaviours only when active and enabled.
		static List<T> Handlers<T>(GameObject go) where T : IEventSystemHandler
		{
			List<T> found = new List<T>();
			if (go == null || !go.activeInHierarchy)
				return found;
			foreach (Component c in go.GetComponents<Component>())
			{
				Behaviour b = c as Behaviour;
				if (c is T && (b == null || b.isActiveAndEnabled))
					found.Add((T)(object)c);
			}
			return found;
		}

		// Calls the handler on every such component; an exception is logged and the others still run. True when one handled
		// it.
		public static bool Execute<T>(GameObject target, BaseEventData eventData, EventFunction<T> functor) where T : IEventSystemHandler
		{
			List<T> handlers = Handlers<T>(target);
			foreach (T handler in handlers)
			{
				try
				{
					functor(handler, eventData);
				}
				catch (Exception e)
				{
					Debug.LogException(e);
				}
			}
			return handlers.Count > 0;
		}

		// Sends the event to the first object from root upwards that handles it, and returns that object.
		public static GameObject ExecuteHierarchy<T>(GameObject root, BaseEventData eventData, EventFunction<T> callbackFunction) where T : IEventSystemHandler
		{
			if (root == null)
				return null;
			for (Transform t = root.transform; t != null; t = t.parent)
			{
				if (Execute(t.gameObject, eventData, callbackFunction))
					return t.gameObject;
			}
			return null;
		}

		// The first object from root upwards with a component that would handle T.
		public static GameObject GetEventHandler<T>(GameObject root) where T : IEventSystemHandler
		{
			if (root == null)
				return null;
			for (Transform t = root.transform; t != null; t = t.parent)
			{
				if (Handlers<T>(t.gameObject).Count > 0)
					return t.gameObject;
			}
			return null;
		}
	}
}
