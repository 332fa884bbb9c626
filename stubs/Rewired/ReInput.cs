// Stand-in for Rewired.ReInput (Rewired input package, not available here): the one player the game reads, and the
// stand-in's own calls through which the host or a test presses, holds and releases actions and sets axes by name.
using UnityEngine;

namespace Rewired
{
	public static class ReInput
	{
		static readonly PlayerHelper s_Players = new PlayerHelper();

		static ReInput()
		{
			StandIn.Resetting += () => s_Players.m_Player.Clear();
		}

		public static PlayerHelper players
		{
			get { return s_Players; }
		}

		// stand-in's own: the action is down and held during the next frame only, and up the frame after.
		public static void Press(string action)
		{
			s_Players.m_Player.State(action).Press(Time.frameCount);
		}

		// stand-in's own: the action is down during the next frame and held from then on until Release.
		public static void Hold(string action)
		{
			s_Players.m_Player.State(action).Hold(Time.frameCount);
		}

		// stand-in's own: a held action is no longer held from the next frame on, and up during that frame.
		public static void Release(string action)
		{
			s_Players.m_Player.State(action).Release(Time.frameCount);
		}

		// stand-in's own: the axis reads this value from the next frame on (0 lets it go).
		public static void SetAxis(string action, float value)
		{
			s_Players.m_Player.State(action).SetAxis(Time.frameCount, value);
		}

		// stand-in's own: true connects a joystick (if none yet) and makes it the last active controller; false makes the
		// keyboard the last active controller (a connected joystick stays connected).
		public static void UseJoystick(bool joystick)
		{
			s_Players.m_Player.controllers.Use(joystick);
		}

		public sealed class PlayerHelper
		{
			internal readonly Player m_Player = new Player();

			internal PlayerHelper()
			{
			}

			public Player GetPlayer(int playerId)
			{
				if (playerId != 0)
				{
					Debug.LogError("Rewired: Player id " + playerId + " does not exist.");
					return null;
				}
				return m_Player;
			}
		}
	}
}
