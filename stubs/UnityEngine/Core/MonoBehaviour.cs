// Stand-in for UnityEngine.MonoBehaviour (Unity engine, not available here): coroutines and Invoke, run by the
// stand-in's Runtime as the frames are stepped.
using System.Collections;

namespace UnityEngine
{
	public class MonoBehaviour : Behaviour
	{
		public Coroutine StartCoroutine(IEnumerator routine)
		{
			return Runtime.StartCoroutine(this, routine);
		}

		public Coroutine StartCoroutine(string methodName)
		{
			return StartCoroutine(methodName, null);
		}

		public Coroutine StartCoroutine(string methodName, object value)
		{
			return Runtime.StartCoroutine(this, (IEnumerator)Runtime.CallReturning(this, methodName, value, value != null), methodName);
		}

		public void StopCoroutine(IEnumerator routine)
		{
			Runtime.StopCoroutines(this, c => c.m_Root == routine);
		}

		public void StopCoroutine(Coroutine routine)
		{
			Runtime.StopCoroutines(this, c => c == routine);
		}

		public void StopCoroutine(string methodName)
		{
			Runtime.StopCoroutines(this, c => c.m_MethodName == methodName);
		}

		public void StopAllCoroutines()
		{
			Runtime.StopCoroutines(this, c => true);
		}

		public void Invoke(string methodName, float time)
		{
			Runtime.AddInvoke(this, methodName, time, -1f);
		}

		public void InvokeRepeating(string methodName, float time, float repeatRate)
		{
			// A repeatRate of 0 or less runs just once here; Unity throws for it.
			Runtime.AddInvoke(this, methodName, time, repeatRate);
		}

		public void CancelInvoke()
		{
			Runtime.CancelInvoke(this, null);
		}

		public void CancelInvoke(string methodName)
		{
			Runtime.CancelInvoke(this, methodName);
		}

		public bool IsInvoking()
		{
			return Runtime.IsInvoking(this, null);
		}

		public bool IsInvoking(string methodName)
		{
			return Runtime.IsInvoking(this, methodName);
		}
	}
}
