// Stand-in for Rewired's controllers (Rewired input package, not available here): the keyboard and the joysticks the host
// connects through ReInput.UseJoystick.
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

	// Nothing is felt here, so the vibration set on its two motors is not kept.
	public sealed class Joystick : ControllerWithAxes
	{
		internal Joystick() : base(ControllerType.Joystick)
		{
		}

		public bool supportsVibration
		{
			get { return true; }
		}

		public int vibrationMotorCount
		{
			get { return 2; }
		}

		public void SetVibration(float leftMotorValue, float rightMotorValue)
		{
		}

		public void SetVibration(int motorIndex, float motorLevel, float duration)
		{
		}

		public void StopVibration()
		{
		}
	}
}
