// Stand-in for UnityEngine.ScriptableObject and StateMachineBehaviour's base (Unity engine, not available here):
// created by type or by bare class name, with Awake and OnEnable as Unity calls them.
using System;
using System.Linq;

namespace UnityEngine
{
	public class ScriptableObject : Object
	{
		public static ScriptableObject CreateInstance(string className)
		{
			Type type = AppDomain.CurrentDomain.GetAssemblies()
				.SelectMany(a => { try { return a.GetTypes(); } catch (global::System.Reflection.ReflectionTypeLoadException e) { return e.Types.Where(t => t != null).ToArray(); } })
				.FirstOrDefault(t => t.Name == className && typeof(ScriptableObject).IsAssignableFrom(t) && !t.IsAbstract);
			if (type == null)
			{
				Debug.LogError("Instance of " + className + " couldn't be created because there is no script with that name.");
				return null;
			}
			return CreateInstance(type);
		}

		public static ScriptableObject CreateInstance(Type type)
		{
			return Create(type, null);
		}

		public static T CreateInstance<T>() where T : ScriptableObject
		{
			return (T)CreateInstance(typeof(T));
		}

		internal static ScriptableObject Create(Type type, Action<ScriptableObject> init)
		{
			ScriptableObject so = (ScriptableObject)Activator.CreateInstance(type, true);
			if (init != null)
				init(so);
			Runtime.Call(so, "Awake");
			Runtime.Call(so, "OnEnable");
			return so;
		}
	}
}
