// Stand-in for UnityEngine.Playables.PlayableDirector, PlayState and DirectorWrapMode (Unity engine, not available here):
// a timeline's clock. Nothing is played: its time advances by Time.deltaTime while playing, and at the end of its
// duration it holds, loops or stops as its extrapolationMode says. Timeline signals are the host's to send as messages.
using System;

namespace UnityEngine.Playables
{
	public enum PlayState
	{
		Paused = 0,
		Playing = 1
	}

	public enum DirectorWrapMode
	{
		Hold = 0,
		Loop = 1,
		None = 2
	}

	public class PlayableDirector : Behaviour
	{
		[NonSerialized]
		double m_Time;
		[NonSerialized]
		bool m_Started;
		[NonSerialized]
		PlayState m_State = PlayState.Paused;

		[field: NonSerialized]
		public event Action<PlayableDirector> played;
		[field: NonSerialized]
		public event Action<PlayableDirector> paused;
		[field: NonSerialized]
		public event Action<PlayableDirector> stopped;

		// stand-in's own setter: the length of the timeline, in seconds (Unity reads it from the timeline asset).
		public double duration { get; set; }

		// Unity's default, Hold: at the end the time stays there and the director keeps playing until stopped. With None
		// it stops at the end (raising stopped); with Loop it starts over.
		public DirectorWrapMode extrapolationMode { get; set; } = DirectorWrapMode.Hold;

		public double time
		{
			get { return m_Time; }
			set { m_Time = value; }
		}

		public PlayState state
		{
			get { return m_State; }
		}

		// From the start, or on from where Pause left it.
		public void Play()
		{
			if (m_State == PlayState.Playing)
				return;
			m_Started = true;
			m_State = PlayState.Playing;
			if (played != null)
				played(this);
		}

		public void Pause()
		{
			if (!m_Started)
				return;
			m_State = PlayState.Paused;
			if (paused != null)
				paused(this);
		}

		// Back to the start; stopped is raised if it was playing or paused.
		public void Stop()
		{
			bool wasStarted = m_Started;
			m_Started = false;
			m_State = PlayState.Paused;
			m_Time = 0;
			if (wasStarted && stopped != null)
				stopped(this);
		}

		internal override void EngineUpdate()
		{
			if (m_State != PlayState.Playing)
				return;
			m_Time += Time.deltaTime;
			if (m_Time < duration)
				return;
			switch (extrapolationMode)
			{
				case DirectorWrapMode.Hold:
					m_Time = duration;
					break;
				case DirectorWrapMode.Loop:
					m_Time = duration > 0 ? m_Time % duration : 0;
					break;
				case DirectorWrapMode.None:
					Stop();
					break;
			}
		}
	}
}
