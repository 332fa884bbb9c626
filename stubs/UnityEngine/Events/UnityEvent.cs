// Stand-in for UnityEngine.Events (Unity engine, not available here): UnityAction delegates, and UnityEvents holding the
// inspector's persistent calls (target and method name, copied by Instantiate) and the listeners added at run time.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;

namespace UnityEngine.Events
{
	public delegate void UnityAction();

	public delegate void UnityAction<T0>(T0 arg0);

	// One call wired in the inspector: a method found by name on a target object, with a fixed argument or the event's
	// own.
	[Serializable]
	internal class PersistentCall
	{
		public Object m_Target;
		public string m_MethodName;
		public object m_Argument;
		public bool m_HasArgument;
	}

	[Serializable]
	public abstract class UnityEventBase
	{
		[SerializeField]
		List<PersistentCall> m_PersistentCalls = new List<PersistentCall>();

		internal abstract Type[] EventTypes { get; }

		// stand-in's own: the inspector's wiring, which the host gives a scene or prefab as Unity's editor would; the target
		// is a serialized reference, so Instantiate points it at the copy. The method takes the event's arguments, or none.
		public void AddPersistentListener(Object target, string methodName)
		{
			if (FindMethod(target, methodName, EventTypes, null, false) == null && FindMethod(target, methodName, Type.EmptyTypes, null, false) == null)
				throw new ArgumentException(target.GetType().Name + " has no method " + methodName + " for this event.");
			m_PersistentCalls.Add(new PersistentCall { m_Target = target, m_MethodName = methodName });
		}

		// stand-in's own: an inspector call with a fixed argument (bool, int, float, string or an Object).
		public void AddPersistentListener(Object target, string methodName, object argument)
		{
			if (FindMethod(target, methodName, null, argument, true) == null)
				throw new ArgumentException(target.GetType().Name + " has no method " + methodName + " taking " + (argument == null ? "null" : argument.GetType().Name) + ".");
			m_PersistentCalls.Add(new PersistentCall { m_Target = target, m_MethodName = methodName, m_Argument = argument, m_HasArgument = true });
		}

		public abstract void RemoveAllListeners();

		static MethodInfo FindMethod(Object target, string name, Type[] types, object argument, bool withArgument)
		{
			for (Type t = target.GetType(); t != null; t = t.BaseType)
			{
				foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (m.Name != name || m.IsGenericMethodDefinition)
						continue;
					Type[] parameters = m.GetParameters().Select(p => p.ParameterType).ToArray();
					if (withArgument)
					{
						if (parameters.Length == 1 && (argument == null ? !parameters[0].IsValueType : parameters[0].IsInstanceOfType(argument)))
							return m;
					}
					else if (parameters.SequenceEqual(types))
						return m;
				}
			}
			return null;
		}

		// The persistent calls run first, then the listeners added at run time, as Unity orders them.
		protected void InvokePersistentCalls(object[] args)
		{
			foreach (PersistentCall call in m_PersistentCalls.ToArray())
			{
				if (call.m_Target == null)
					continue;
				MethodInfo m;
				object[] callArgs;
				if (call.m_HasArgument)
				{
					m = FindMethod(call.m_Target, call.m_MethodName, null, call.m_Argument, true);
					callArgs = new[] { call.m_Argument };
				}
				else
				{
					m = FindMethod(call.m_Target, call.m_MethodName, EventTypes, null, false);
					callArgs = args;
					if (m == null)
					{
						m = FindMethod(call.m_Target, call.m_MethodName, Type.EmptyTypes, null, false);
						callArgs = null;
					}
				}
				if (m == null)
					continue;
				try
				{
					m.Invoke(call.m_Target, callArgs);
				}
				catch (TargetInvocationException e)
				{
					ExceptionDispatchInfo.Capture(e.InnerException ?? e).Throw();
				}
			}
		}
	}

	[Serializable]
	public class UnityEvent : UnityEventBase
	{
		[NonSerialized]
		List<UnityAction> m_Calls = new List<UnityAction>();

		internal override Type[] EventTypes
		{
			get { return Type.EmptyTypes; }
		}

		public void AddListener(UnityAction call)
		{
			m_Calls.Add(call);
		}

		public void RemoveListener(UnityAction call)
		{
			m_Calls.RemoveAll(c => c == call);
		}

		public override void RemoveAllListeners()
		{
			m_Calls.Clear();
		}

		public void Invoke()
		{
			InvokePersistentCalls(new object[0]);
			foreach (UnityAction call in m_Calls.ToArray())
				call();
		}
	}

	[Serializable]
	public abstract class UnityEvent<T0> : UnityEventBase
	{
		[NonSerialized]
		List<UnityAction<T0>> m_Calls = new List<UnityAction<T0>>();

		internal override Type[] EventTypes
		{
			get { return new[] { typeof(T0) }; }
		}

		public void AddListener(UnityAction<T0> call)
		{
			m_Calls.Add(call);
		}

		public void RemoveListener(UnityAction<T0> call)
		{
			m_Calls.RemoveAll(c => c == call);
		}

		public override void RemoveAllListeners()
		{
			m_Calls.Clear();
		}

		public void Invoke(T0 arg0)
		{
			InvokePersistentCalls(new object[] { arg0 });
			foreach (UnityAction<T0> call in m_Calls.ToArray())
				call(arg0);
		}
	}
}
