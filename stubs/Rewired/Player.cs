// Stand-in for Rewired.Player (Rewired input package, not available here): actions read by name from what the host set
// through ReInput, frame by frame (Time.frameCount), its controllers, and the input event delegates the InputManager runs.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using UnityEngine;

namespace Rewired
{
	public enum UpdateLoopType
	{
		Update = 0
	}

	public class Player
	{
		readonly Dictionary<string, ActionState> m_Actions = new Dictionary<string, ActionState>();
		readonly List<KeyValuePair<Action<InputActionEventData>, UpdateLoopType>> m_Delegates = new List<KeyValuePair<Action<InputActionEventData>, UpdateLoopType>>();
		readonly ControllerHelper m_Controllers = new ControllerHelper();

		internal Player()
		{
		}

		public ControllerHelper controllers
		{
			get { return m_Controllers; }
		}

		public bool GetButton(string actionName)
		{
			return Value(actionName, Time.frameCount) != 0f;
		}

		public bool GetButtonDown(string actionName)
		{
			return Value(actionName, Time.frameCount) != 0f && Value(actionName, Time.frameCount - 1) == 0f;
		}

		internal bool GetButtonUp(string actionName)
		{
			return Value(actionName, Time.frameCount) == 0f && Value(actionName, Time.frameCount - 1) != 0f;
		}

		// A button action reads 1 on its axis while held, as Rewired reads a button mapped to an action used as an axis.
		public float GetAxis(string actionName)
		{
			return Value(actionName, Time.frameCount);
		}

		// Called every frame of the loop for each action the input map knows (every action the host has touched).
		public void AddInputEventDelegate(Action<InputActionEventData> callback, UpdateLoopType updateLoop)
		{
			m_Delegates.Add(new KeyValuePair<Action<InputActionEventData>, UpdateLoopType>(callback, updateLoop));
		}

		public void RemoveInputEventDelegate(Action<InputActionEventData> callback, UpdateLoopType updateLoop)
		{
			m_Delegates.RemoveAll(d => d.Key == callback && d.Value == updateLoop);
		}

		float Value(string actionName, int frame)
		{
			ActionState state;
			return m_Actions.TryGetValue(actionName, out state) ? state.Value(frame) : 0f;
		}

		internal ActionState State(string actionName)
		{
			ActionState state;
			if (!m_Actions.TryGetValue(actionName, out state))
				m_Actions[actionName] = state = new ActionState();
			return state;
		}

		internal void RunDelegates(UpdateLoopType updateLoop)
		{
			string[] actions = new string[m_Actions.Count];
			m_Actions.Keys.CopyTo(actions, 0);
			foreach (KeyValuePair<Action<InputActionEventData>, UpdateLoopType> d in m_Delegates.ToArray())
			{
				if (d.Value != updateLoop)
					continue;
				foreach (string action in actions)
					d.Key(new InputActionEventData(this, action));
			}
		}

		internal void Clear()
		{
			m_Actions.Clear();
			m_Delegates.Clear();
			m_Controllers.Clear();
		}

		// What the host set for one action: a span of frames in which it is held, and an axis value with the frame it takes
		// effect from and the value before it.
		internal sealed class ActionState
		{
			int m_HeldFrom = -1;
			int m_HeldTo = -1;
			float m_Axis;
			float m_AxisBefore;
			int m_AxisFrom;

			bool Held(int frame)
			{
				return m_HeldFrom >= 0 && frame >= m_HeldFrom && frame <= m_HeldTo;
			}

			internal float Value(int frame)
			{
				float axis = frame >= m_AxisFrom ? m_Axis : m_AxisBefore;
				return axis != 0f ? axis : Held(frame) ? 1f : 0f;
			}

			internal void Press(int now)
			{
				m_HeldFrom = m_HeldTo = now + 1;
			}

			internal void Hold(int now)
			{
				if (Held(now + 1) && m_HeldTo == int.MaxValue)
					return;
				m_HeldFrom = now + 1;
				m_HeldTo = int.MaxValue;
			}

			internal void Release(int now)
			{
				if (m_HeldTo > now)
					m_HeldTo = now;
			}

			internal void SetAxis(int now, float value)
			{
				if (m_AxisFrom <= now)
					m_AxisBefore = m_Axis;
				m_Axis = value;
				m_AxisFrom = now + 1;
			}
		}

		public sealed class ControllerHelper
		{
			readonly List<Joystick> m_Joysticks = new List<Joystick>();
			readonly Keyboard m_Keyboard = new Keyboard();
			Controller m_LastActive;

			internal ControllerHelper()
			{
			}

			public IList<Joystick> Joysticks
			{
				get { return new ReadOnlyCollection<Joystick>(m_Joysticks); }
			}

			public int joystickCount
			{
				get { return m_Joysticks.Count; }
			}

			public Keyboard Keyboard
			{
				get { return m_Keyboard; }
			}

			// Null until a controller has been used.
			public Controller GetLastActiveController()
			{
				return m_LastActive;
			}

			internal void Use(bool joystick)
			{
				if (joystick && m_Joysticks.Count == 0)
					m_Joysticks.Add(new Joystick());
				m_LastActive = joystick ? (Controller)m_Joysticks[0] : m_Keyboard;
			}

			internal void Clear()
			{
				m_Joysticks.Clear();
				m_LastActive = null;
			}
		}
	}

	public struct InputActionEventData
	{
		readonly Player m_Player;
		readonly string m_ActionName;

		internal InputActionEventData(Player player, string actionName)
		{
			m_Player = player;
			m_ActionName = actionName;
		}

		public float GetAxis()
		{
			return m_Player.GetAxis(m_ActionName);
		}

		public bool GetButtonDown()
		{
			return m_Player.GetButtonDown(m_ActionName);
		}

		public bool GetButtonUp()
		{
			return m_Player.GetButtonUp(m_ActionName);
		}
	}
}
