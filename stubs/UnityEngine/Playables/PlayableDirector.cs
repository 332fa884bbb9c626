// Stand-in for UnityEngine.Playables.PlayableDirector and PlayState (Unity engine, not available here): a timeline's
// clock. Nothing is played: its time advances by Time.deltaTime while playing, and holds at the end of its duration until
// it is stopped. Timeline signals are the host's to send as messages.
using System;

namespace UnityEngine.Playables
{
	public enum PlayState
	{
		Paused = 0,
		Playing = 1
	}

	public class PlayableDirector : Behaviour
	{
		[NonSerialized]
		double m_Time;
		[NonSerialized]
		PlayState m_State = PlayState.Paused;

		// stand-in's own setter: the length of the timeline, in seconds (Unity reads it from the timeline asset).
		public double duration { get; set; }

		public double time
		{
			get { return m_Time; }
			set { m_Time = value; }
		}

		public PlayState state
		{
			get { return m_State; }
		}

		public void Play()
		{
			m_State = PlayState.Playing;
		}

		// Back to the start.
		public void Stop()
		{
			m_State = PlayState.Paused;
			m_Time = 0;
		}

		internal override void EngineUpdate()
		{
			if (m_State != PlayState.Playing)
				return;
			m_Time = Math.Min(m_Time + Time.deltaTime, duration);
		}
	}
}
