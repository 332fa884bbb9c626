// Stand-in for UnityEngine.Input and KeyCode (Unity engine, not available here): the legacy input answers the keys, buttons and mouse position that the host or a test gives through the stand-in's own calls.
using System.Collections.Generic;

namespace UnityEngine
{
	// Unity's values: letters and the like are their ASCII codes.
	public enum KeyCode
	{
		None = 0,
		Return = 13,
		Space = 32,
		A = 97,
		C = 99,
		D = 100,
		S = 115,
		W = 119,
		X = 120,
		Z = 122,
		Keypad2 = 258,
		Keypad8 = 264,
		KeypadEnter = 271,
		UpArrow = 273,
		DownArrow = 274,
	}

	public class Input
	{
		// The frame in which each key or button goes down.
		static Dictionary<KeyCode, int> s_KeyDownFrame = new Dictionary<KeyCode, int>();
		static Dictionary<string, int> s_ButtonDownFrame = new Dictionary<string, int>();
		static Vector3 s_MousePosition;

		static Input()
		{
			StandIn.Resetting += () =>
			{
				s_KeyDownFrame.Clear();
				s_ButtonDownFrame.Clear();
				s_MousePosition = Vector3.zero;
			};
		}

		public static bool GetKeyDown(KeyCode key)
		{
			int frame;
			return s_KeyDownFrame.TryGetValue(key, out frame) && frame == Time.frameCount;
		}

		public static bool GetButtonDown(string buttonName)
		{
			int frame;
			return s_ButtonDownFrame.TryGetValue(buttonName, out frame) && frame == Time.frameCount;
		}

		public static Vector3 mousePosition
		{
			get { return s_MousePosition; }
		}

		// stand-in's own: presses a key, which is down for exactly the next frame stepped.
		public static void PressKey(KeyCode key)
		{
			s_KeyDownFrame[key] = Time.frameCount + 1;
		}

		// stand-in's own: presses a button of the input manager by name, down for exactly the next frame stepped.
		public static void PressButton(string buttonName)
		{
			s_ButtonDownFrame[buttonName] = Time.frameCount + 1;
		}

		// stand-in's own: moves the mouse, in pixels from the bottom left of the screen.
		public static void SetMousePosition(Vector3 position)
		{
			s_MousePosition = position;
		}
	}
}
