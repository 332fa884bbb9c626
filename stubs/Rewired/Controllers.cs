// Stand-in for Rewired's controllers (Rewired input package, not available here): the keyboard and the joysticks the host
// connects through ReInput.UseJoystick; a joystick keeps the vibration set on its two motors, which reads back.
using UnityEngine;

namespace Rewired
{
	public enum ControllerType
	{
		Keyboard = 0,
		Mouse = 1,
		Joystick = 2
	}

	public abstract class Controller
	{
		readonly ControllerType m_Type;

		internal Controller(ControllerType type)
		{
			m_Type = type;
		}

		public ControllerType type
		{
			get { return m_Type; }
		}
	}

	public abstract class ControllerWithAxes : Controller
	{
		internal ControllerWithAxes(ControllerType type) : base(type)
		{
		}
	}

	public sealed class Keyboard : Controller
	{
		internal Keyboard() : base(ControllerType.Keyboard)
		{
		}
	}

	public sealed class Joystick : ControllerWithAxes
	{
		readonly float[] m_Levels = new float[2];
		readonly float[] m_Until = { float.PositiveInfinity, float.PositiveInfinity };

		internal Joystick() : base(ControllerType.Joystick)
		{
		}

		public bool supportsVibration
		{
			get { return true; }
		}

		public int vibrationMotorCount
		{
			get { return m_Levels.Length; }
		}

		public void SetVibration(float leftMotorValue, float rightMotorValue)
		{
			Set(0, leftMotorValue, float.PositiveInfinity);
			Set(1, rightMotorValue, float.PositiveInfinity);
		}

		// The motor stops by itself after duration seconds of real time.
		public void SetVibration(int motorIndex, float motorLevel, float duration)
		{
			if (motorIndex < 0 || motorIndex >= m_Levels.Length)
				return;
			Set(motorIndex, motorLevel, duration > 0f ? Time.unscaledTime + duration : float.PositiveInfinity);
		}

		public void StopVibration()
		{
			Set(0, 0f, float.PositiveInfinity);
			Set(1, 0f, float.PositiveInfinity);
		}

		// The level a motor runs at now; the host and tests read the vibration the game set through it.
		public float GetVibration(int motorIndex)
		{
			if (motorIndex < 0 || motorIndex >= m_Levels.Length || Time.unscaledTime >= m_Until[motorIndex])
				return 0f;
			return m_Levels[motorIndex];
		}

		void Set(int motor, float level, float until)
		{
			m_Levels[motor] = Mathf.Clamp01(level);
			m_Until[motor] = until;
		}
	}
}
