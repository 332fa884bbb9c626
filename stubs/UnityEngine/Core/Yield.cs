// Stand-in for Unity's yield instructions and Coroutine (Unity engine, not available here): what a coroutine waits on,
// read by the stand-in's Runtime when the coroutine yields it.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class YieldInstruction
	{
	}

	internal enum CoroutineWait { Frame, FixedUpdate, EndOfFrame }

	public sealed class Coroutine : YieldInstruction
	{
		internal readonly MonoBehaviour m_Owner;
		internal readonly IEnumerator m_Root;
		internal readonly string m_MethodName;
		internal readonly Stack<IEnumerator> m_Stack = new Stack<IEnumerator>();
		internal bool m_Done;
		internal object m_WaitOn;
		internal int m_WaitFrame;
		internal double m_Until;
		internal CoroutineWait m_Kind;

		internal Coroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
		{
			m_Owner = owner;
			m_Root = routine;
			m_MethodName = methodName;
			m_Stack.Push(routine);
		}
	}

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal float m_Seconds;

		public WaitForSeconds(float seconds)
		{
			m_Seconds = seconds;
		}
	}

	public class WaitForSecondsRealtime : CustomYieldInstruction
	{
		public float waitTime { get; set; }

		public WaitForSecondsRealtime(float time)
		{
			waitTime = time;
		}

		/// <summary>
		/// keepWaiting is always false in this stub, so a yielded WaitForSecondsRealtime ends the
		/// wait at once; in Unity it stays true until waitTime seconds of real time have passed.
		/// </summary>
		public override bool keepWaiting
		{
			get { return false; }
		}
	}

	public sealed class WaitForEndOfFrame : YieldInstruction
	{
	}

	public sealed class WaitForFixedUpdate : YieldInstruction
	{
	}

	public abstract class CustomYieldInstruction : IEnumerator
	{
		public abstract bool keepWaiting { get; }

		public object Current
		{
			get { return null; }
		}

		public bool MoveNext()
		{
			return keepWaiting;
		}

		public void Reset()
		{
		}
	}

	public class AsyncOperation : YieldInstruction
	{
		public bool isDone { get; internal set; }
		public float progress { get; internal set; }
		public int priority { get; set; }
		public bool allowSceneActivation { get; set; } = true;
	}
}
