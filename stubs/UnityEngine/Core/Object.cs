// Stand-in for UnityEngine.Object (Unity engine, not available here): names, ids, Unity's "destroyed equals null",
// Destroy / DestroyImmediate / DontDestroyOnLoad, Instantiate and the Find calls, kept for real by the stand-in's Runtime.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	[Flags]
	public enum HideFlags { None = 0, HideInHierarchy = 1, HideInInspector = 2, DontSaveInEditor = 4, NotEditable = 8, DontSaveInBuild = 16, DontUnloadUnusedAsset = 32, DontSave = 52, HideAndDontSave = 61 }

	public class Object
	{
		static int s_NextId;
		readonly int m_InstanceID = ++s_NextId;
		internal bool m_Destroyed;
		string m_Name = "";

		// A component's name is its GameObject's.
		public string name
		{
			get
			{
				Component c = this as Component;
				return c != null && !ReferenceEquals(c.m_GameObject, null) ? c.m_GameObject.name : m_Name;
			}
			set
			{
				Component c = this as Component;
				if (c != null && !ReferenceEquals(c.m_GameObject, null))
					c.m_GameObject.name = value;
				else
					m_Name = value ?? "";
			}
		}

		public HideFlags hideFlags { get; set; }

		public int GetInstanceID()
		{
			return m_InstanceID;
		}

		static bool IsNull(Object o)
		{
			return ReferenceEquals(o, null) || o.m_Destroyed;
		}

		public static bool operator ==(Object x, Object y)
		{
			bool xNull = IsNull(x), yNull = IsNull(y);
			if (xNull || yNull)
				return xNull && yNull;
			return ReferenceEquals(x, y);
		}

		public static bool operator !=(Object x, Object y)
		{
			return !(x == y);
		}

		public static implicit operator bool(Object o)
		{
			return !IsNull(o);
		}

		public override bool Equals(object other)
		{
			Object o = other as Object;
			if (o == null && other != null && !(other is Object))
				return false;
			return this == o;
		}

		public override int GetHashCode()
		{
			return m_InstanceID;
		}

		public override string ToString()
		{
			return name + " (" + GetType().FullName + ")";
		}

		public static void Destroy(Object obj)
		{
			Runtime.Destroy(obj, 0f);
		}

		public static void Destroy(Object obj, float t)
		{
			Runtime.Destroy(obj, t);
		}

		public static void DestroyImmediate(Object obj)
		{
			// No asset check here: Unity refuses to destroy an asset this way unless
			// allowDestroyingAssets is passed, while this stub destroys it.
			Runtime.DestroyNow(obj);
		}

		public static void DontDestroyOnLoad(Object target)
		{
			GameObject go = target as GameObject ?? (target as Component)?.gameObject;
			if (go != null)
				go.transform.root.gameObject.m_DontDestroy = true;
		}

		public static Object Instantiate(Object original)
		{
			return Runtime.Instantiate(original, null, false, default(Vector3), default(Quaternion), false);
		}

		public static T Instantiate<T>(T original) where T : Object
		{
			return (T)Runtime.Instantiate(original, null, false, default(Vector3), default(Quaternion), false);
		}

		public static T Instantiate<T>(T original, Transform parent) where T : Object
		{
			return (T)Runtime.Instantiate(original, parent, false, default(Vector3), default(Quaternion), false);
		}

		public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object
		{
			return (T)Runtime.Instantiate(original, parent, worldPositionStays, default(Vector3), default(Quaternion), false);
		}

		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
		{
			return (T)Runtime.Instantiate(original, null, true, position, rotation, true);
		}

		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object
		{
			return (T)Runtime.Instantiate(original, parent, true, position, rotation, true);
		}

		public static T FindObjectOfType<T>() where T : Object
		{
			return (T)FindObjectOfType(typeof(T));
		}

		public static Object FindObjectOfType(Type type)
		{
			return FindObjectsOfType(type).FirstOrDefault();
		}

		public static T[] FindObjectsOfType<T>() where T : Object
		{
			return FindObjectsOfType(typeof(T)).Cast<T>().ToArray();
		}

		public static Object[] FindObjectsOfType(Type type)
		{
			List<Object> found = new List<Object>();
			foreach (GameObject go in Runtime.AllGameObjects())
			{
				if (!go.activeInHierarchy)
					continue;
				if (type.IsInstanceOfType(go))
					found.Add(go);
				foreach (Component c in go.m_Components)
				{
					if (type.IsInstanceOfType(c))
						found.Add(c);
				}
			}
			return found.ToArray();
		}
	}
}
