// The engine's own loop, as the Unity engine runs it (Unity is not available here): it keeps every object, calls the
// messages found by name through reflection (private and base-class ones too), steps frames, runs coroutines, Invoke and
// Destroy, copies objects for Instantiate and loads scenes through the builders the host registers.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
	internal static class Runtime
	{
		/// <summary>
		/// Each Step advances time by exactly this much and runs FixedUpdate exactly once; in Unity
		/// the frame length varies, and a frame may run FixedUpdate zero or several times.
		/// </summary>
		internal const float FrameTime = 0.02f;

		static readonly List<GameObject> s_Objects = new List<GameObject>();
		static readonly List<Behaviour> s_Behaviours = new List<Behaviour>();
		static readonly HashSet<Behaviour> s_Started = new HashSet<Behaviour>();
		static readonly HashSet<Behaviour> s_Enabled = new HashSet<Behaviour>();
		static readonly List<Coroutine> s_Coroutines = new List<Coroutine>();
		static readonly List<InvokeEntry> s_Invokes = new List<InvokeEntry>();
		static readonly List<KeyValuePair<Object, double>> s_Destroys = new List<KeyValuePair<Object, double>>();
		static readonly Dictionary<string, MethodInfo> s_Methods = new Dictionary<string, MethodInfo>();
		internal static int s_DeferDepth;
		internal static bool s_BuildingAsset;
		internal static bool s_InFixedUpdate;
		internal static int s_CurrentScene;

		class InvokeEntry
		{
			public MonoBehaviour Owner;
			public string Method;
			public double Time;
			public float Repeat;
		}

		internal static void Reset()
		{
			foreach (GameObject go in s_Objects.ToArray())
			{
				if (go.transform.parent == null)
					DestroyNow(go);
			}
			s_Objects.Clear();
			s_Behaviours.Clear();
			s_Started.Clear();
			s_Enabled.Clear();
			s_Coroutines.Clear();
			s_Invokes.Clear();
			s_Destroys.Clear();
			s_DeferDepth = 0;
			s_BuildingAsset = false;
		}

		// ---------- objects ----------

		internal static void Register(GameObject go)
		{
			go.m_Scene = s_CurrentScene;
			if (s_BuildingAsset)
				go.m_Asset = true;
			else
				s_Objects.Add(go);
		}

		internal static IEnumerable<GameObject> AllGameObjects()
		{
			return s_Objects.Where(g => !g.m_Destroyed).ToArray();
		}

		internal static void ComponentAdded(Component c)
		{
			Behaviour b = c as Behaviour;
			if (b != null && !c.gameObject.m_Asset)
				s_Behaviours.Add(b);
			if (s_DeferDepth > 0 || c.gameObject.m_Asset || !c.gameObject.activeInHierarchy)
				return;
			Wake(c);
		}

		static void Wake(Component c)
		{
			if (c.m_Destroyed)
				return;
			if (!c.m_Awoken)
			{
				c.m_Awoken = true;
				Call(c, "Awake");
			}
			Behaviour b = c as Behaviour;
			if (b != null && b.enabled && !c.m_Destroyed && c.gameObject.activeInHierarchy)
				Call(b, "OnEnable");
		}

		internal static Transform ReplaceTransform(GameObject go, Type type)
		{
			if (type.IsInstanceOfType(go.m_Transform))
				return go.m_Transform;
			Transform old = go.m_Transform;
			Transform t = (Transform)Activator.CreateInstance(type, true);
			t.m_GameObject = go;
			t.localPosition = old.localPosition;
			t.localRotation = old.localRotation;
			t.localScale = old.localScale;
			t.m_Parent = old.m_Parent;
			if (old.m_Parent != null)
				old.m_Parent.m_Children[old.m_Parent.m_Children.IndexOf(old)] = t;
			foreach (Transform child in old.m_Children)
			{
				child.m_Parent = t;
				t.m_Children.Add(child);
			}
			go.m_Components[0] = t;
			go.m_Transform = t;
			old.m_Destroyed = true;
			return t;
		}

		// Awake and OnEnable for what has just come alive in the hierarchy of go (after SetActive(true), a new parent,
		// the end of a scene build or of an Instantiate).
		internal static void Activate(GameObject go)
		{
			if (s_DeferDepth > 0 || go.m_Asset || !go.activeInHierarchy)
				return;
			foreach (Component c in go.m_Components.ToArray())
			{
				if (!c.m_Awoken || (c is Behaviour && ((Behaviour)c).enabled && !s_Enabled.Contains((Behaviour)c)))
					Wake(c);
			}
			foreach (Transform child in go.transform.m_Children.ToArray())
				Activate(child.gameObject);
		}

		// OnDisable for the enabled behaviours in the hierarchy of go, and the end of their coroutines, before it leaves
		// the hierarchy's activity.
		internal static void Deactivate(GameObject go)
		{
			if (!go.activeInHierarchy || go.m_Asset)
				return;
			foreach (Component c in go.m_Components.ToArray())
			{
				Behaviour b = c as Behaviour;
				if (b != null && s_Enabled.Contains(b))
					Call(b, "OnDisable");
				if (c is MonoBehaviour)
					StopCoroutines((MonoBehaviour)c, r => true);
			}
			foreach (Transform child in go.transform.m_Children.ToArray())
			{
				if (child.gameObject.activeSelf)
					Deactivate(child.gameObject);
			}
		}

		internal static void ActivatePending()
		{
			foreach (GameObject go in s_Objects.ToArray())
			{
				if (go.transform.parent == null && !go.m_Destroyed)
					Activate(go);
			}
		}

		internal static void BeginBuild()
		{
			s_DeferDepth++;
		}

		internal static void EndBuild()
		{
			s_DeferDepth--;
			if (s_DeferDepth == 0)
				ActivatePending();
		}

		// ---------- messages ----------

		static MethodInfo FindMethod(Type type, string name, int argCount)
		{
			string key = type.FullName + ":" + name + ":" + argCount;
			MethodInfo found;
			if (s_Methods.TryGetValue(key, out found))
				return found;
			for (Type t = type; t != null && t != typeof(Object); t = t.BaseType)
			{
				found = t.GetMethods(BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
					.FirstOrDefault(m => m.Name == name && m.GetParameters().Length == argCount && !m.IsGenericMethodDefinition);
				if (found != null)
					break;
			}
			s_Methods[key] = found;
			return found;
		}

		internal static bool HasMethod(Object target, string name)
		{
			return FindMethod(target.GetType(), name, 0) != null || FindMethod(target.GetType(), name, 1) != null;
		}

		internal static void Call(Object target, string name)
		{
			Behaviour b = target as Behaviour;
			if (b != null && name == "OnEnable")
				s_Enabled.Add(b);
			else if (b != null && name == "OnDisable" && !s_Enabled.Remove(b))
				return;
			Message(target, name, null, false);
		}

		// An engine message: a coroutine when the method returns one, as Unity runs an IEnumerator Start.
		internal static void Message(Object target, string name, object arg, bool withArg)
		{
			object result = CallReturning(target, name, arg, withArg);
			if (result is IEnumerator && target is MonoBehaviour)
				StartCoroutine((MonoBehaviour)target, (IEnumerator)result, name);
		}

		internal static object CallReturning(Object target, string name, object arg, bool withArg)
		{
			MethodInfo m = null;
			if (withArg)
				m = FindMethod(target.GetType(), name, 1);
			if (m == null)
				m = FindMethod(target.GetType(), name, 0);
			if (m == null)
				return null;
			try
			{
				return m.Invoke(target, m.GetParameters().Length == 0 ? null : new[] { arg });
			}
			catch (TargetInvocationException e)
			{
				Debug.LogException(e.InnerException ?? e, target);
			}
			catch (ArgumentException e)
			{
				Debug.LogException(e, target);
			}
			return null;
		}

		internal static bool SendMessage(GameObject go, string name, object value)
		{
			bool received = false;
			foreach (Component c in go.m_Components.ToArray())
			{
				if (c is MonoBehaviour && !c.m_Destroyed && HasMethod(c, name))
				{
					received = true;
					Message(c, name, value, true);
				}
			}
			return received;
		}

		// A message to every live, active and enabled behaviour (OnApplicationFocus, OnApplicationQuit and the like).
		internal static void Broadcast(string name, object value, bool withArg)
		{
			foreach (Behaviour b in s_Behaviours.ToArray())
			{
				if (b is MonoBehaviour && b.isActiveAndEnabled)
				{
					Message(b, name, value, withArg);
				}
			}
		}

		// ---------- frames ----------

		internal static void Step()
		{
			Time.s_FrameCount++;
			Time.s_UnscaledTime += FrameTime;
			Time.s_Time += FrameTime * Time.timeScale;
			SceneManager.ApplyPending();
			RunStarts();
			s_InFixedUpdate = true;
			Time.s_FixedTime += FrameTime * Time.timeScale;
			// Called even when Time.timeScale is 0, when fixed time stands still; Unity runs no
			// FixedUpdate at a time scale of 0.
			ForEachActive("FixedUpdate");
			Physics.FixedStep();
			s_InFixedUpdate = false;
			RunCoroutines(CoroutineWait.FixedUpdate);
			RunStarts();
			ForEachActive("Update");
			foreach (Behaviour b in s_Behaviours.ToArray())
			{
				if (!(b is MonoBehaviour) && b.isActiveAndEnabled)
					b.EngineUpdate();
			}
			RunInvokes();
			RunCoroutines(CoroutineWait.Frame);
			ForEachActive("LateUpdate");
			// OnGUI runs once per frame here; Unity calls it once per GUI event, such as layout
			// and repaint, so usually several times a frame.
			ForEachActive("OnGUI");
			SceneManager.ApplyPending();
			RunCoroutines(CoroutineWait.EndOfFrame);
			RunDestroys();
		}

		static void RunStarts()
		{
			foreach (Behaviour b in s_Behaviours.ToArray())
			{
				if (b.isActiveAndEnabled && b is MonoBehaviour && s_Started.Add(b))
					Call(b, "Start");
			}
		}

		static void ForEachActive(string message)
		{
			foreach (Behaviour b in s_Behaviours.ToArray())
			{
				if (b.isActiveAndEnabled && b is MonoBehaviour && s_Started.Contains(b))
					Call(b, message);
			}
		}

		// ---------- coroutines ----------

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string methodName = null)
		{
			if (routine == null)
				return null;
			if (!owner.gameObject.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
				return null;
			}
			Coroutine c = new Coroutine(owner, routine, methodName);
			s_Coroutines.Add(c);
			Advance(c);
			return c;
		}

		internal static void StopCoroutines(MonoBehaviour owner, Func<Coroutine, bool> which)
		{
			foreach (Coroutine c in s_Coroutines.ToArray())
			{
				if (c.m_Owner == owner && which(c))
					Finish(c);
			}
		}

		static void Finish(Coroutine c)
		{
			c.m_Done = true;
			s_Coroutines.Remove(c);
		}

		static void Advance(Coroutine c)
		{
			while (!c.m_Done)
			{
				IEnumerator top = c.m_Stack.Peek();
				bool more;
				try
				{
					more = top.MoveNext();
				}
				catch (Exception e)
				{
					Debug.LogException(e, c.m_Owner);
					Finish(c);
					return;
				}
				if (c.m_Done)
					return;
				if (!more)
				{
					c.m_Stack.Pop();
					if (c.m_Stack.Count == 0)
						Finish(c);
					continue;
				}
				object y = top.Current;
				if (y is IEnumerator && !(y is CustomYieldInstruction))
				{
					c.m_Stack.Push((IEnumerator)y);
					continue;
				}
				c.m_WaitFrame = Time.s_FrameCount + 1;
				c.m_WaitOn = y;
				c.m_Kind = CoroutineWait.Frame;
				if (y is WaitForSeconds)
					c.m_Until = Time.s_Time + ((WaitForSeconds)y).m_Seconds;
				else if (y is WaitForSecondsRealtime)
					c.m_Until = Time.s_UnscaledTime + ((WaitForSecondsRealtime)y).waitTime;
				else if (y is WaitForEndOfFrame)
				{
					c.m_Kind = CoroutineWait.EndOfFrame;
					c.m_WaitFrame = Time.s_FrameCount;
				}
				else if (y is WaitForFixedUpdate)
					c.m_Kind = CoroutineWait.FixedUpdate;
				return;
			}
		}

		static bool Ready(Coroutine c, CoroutineWait phase)
		{
			if (c.m_Kind != phase || Time.s_FrameCount < c.m_WaitFrame)
				return false;
			object y = c.m_WaitOn;
			if (y is WaitForSeconds)
				return Time.s_Time >= c.m_Until - 1e-5f;
			if (y is WaitForSecondsRealtime)
				return Time.s_UnscaledTime >= c.m_Until - 1e-5f;
			if (y is Coroutine)
				return ((Coroutine)y).m_Done;
			if (y is AsyncOperation)
				return ((AsyncOperation)y).isDone;
			if (y is CustomYieldInstruction)
				return !((CustomYieldInstruction)y).keepWaiting;
			return true;
		}

		static void RunCoroutines(CoroutineWait phase)
		{
			foreach (Coroutine c in s_Coroutines.ToArray())
			{
				if (c.m_Done)
					continue;
				if (c.m_Owner.m_Destroyed)
				{
					Finish(c);
					continue;
				}
				if (Ready(c, phase))
					Advance(c);
			}
		}

		// ---------- Invoke ----------

		internal static void AddInvoke(MonoBehaviour owner, string method, float time, float repeat)
		{
			s_Invokes.Add(new InvokeEntry { Owner = owner, Method = method, Time = Time.s_Time + time, Repeat = repeat });
		}

		internal static void CancelInvoke(MonoBehaviour owner, string method)
		{
			s_Invokes.RemoveAll(i => i.Owner == owner && (method == null || i.Method == method));
		}

		internal static bool IsInvoking(MonoBehaviour owner, string method)
		{
			return s_Invokes.Any(i => i.Owner == owner && (method == null || i.Method == method));
		}

		static void RunInvokes()
		{
			foreach (InvokeEntry i in s_Invokes.OrderBy(i => i.Time).ToArray())
			{
				if (!s_Invokes.Contains(i) || Time.s_Time < i.Time - 1e-5f)
					continue;
				if (i.Owner.m_Destroyed)
				{
					s_Invokes.Remove(i);
					continue;
				}
				if (i.Repeat > 0f)
					i.Time += i.Repeat;
				else
					s_Invokes.Remove(i);
				if (FindMethod(i.Owner.GetType(), i.Method, 0) == null)
					Debug.LogError("Trying to Invoke method: " + i.Owner.GetType().Name + "." + i.Method + " couldn't be called.");
				else
					Message(i.Owner, i.Method, null, false);
			}
		}

		// ---------- Destroy ----------

		internal static void Destroy(Object obj, float t)
		{
			if (ReferenceEquals(obj, null))
				return;
			s_Destroys.Add(new KeyValuePair<Object, double>(obj, Time.s_Time + t));
		}

		static void RunDestroys()
		{
			foreach (KeyValuePair<Object, double> d in s_Destroys.ToArray())
			{
				if (Time.s_Time >= d.Value - 1e-5f)
				{
					s_Destroys.Remove(d);
					DestroyNow(d.Key);
				}
			}
		}

		internal static void DestroyNow(Object obj)
		{
			if (ReferenceEquals(obj, null) || obj.m_Destroyed)
				return;
			GameObject go = obj as GameObject;
			Component comp = obj as Component;
			if (go != null)
			{
				if (go.transform.parent != null && go.transform.parent.gameObject.activeInHierarchy && go.activeSelf)
					Deactivate(go);
				else if (go.transform.parent == null)
					Deactivate(go);
				DestroyHierarchy(go);
				if (go.transform.parent != null)
					go.transform.parent.m_Children.Remove(go.transform);
				return;
			}
			if (comp is Transform)
			{
				DestroyNow(comp.gameObject);
				return;
			}
			if (comp != null)
			{
				Behaviour b = comp as Behaviour;
				if (b != null && s_Enabled.Contains(b))
					Call(b, "OnDisable");
				if (comp is MonoBehaviour)
				{
					StopCoroutines((MonoBehaviour)comp, c => true);
					CancelInvoke((MonoBehaviour)comp, null);
				}
				if (comp.m_Awoken)
					Call(comp, "OnDestroy");
				comp.m_Destroyed = true;
				comp.gameObject.m_Components.Remove(comp);
				if (b != null)
					s_Behaviours.Remove(b);
				return;
			}
			if (obj is ScriptableObject)
				Call(obj, "OnDestroy");
			obj.m_Destroyed = true;
		}

		static void DestroyHierarchy(GameObject go)
		{
			foreach (Transform child in go.transform.m_Children.ToArray())
				DestroyHierarchy(child.gameObject);
			foreach (Component c in go.m_Components.ToArray())
			{
				if (c.m_Awoken && !(c is Transform))
					Call(c, "OnDestroy");
				if (c is MonoBehaviour)
				{
					StopCoroutines((MonoBehaviour)c, r => true);
					CancelInvoke((MonoBehaviour)c, null);
				}
				c.m_Destroyed = true;
				Behaviour b = c as Behaviour;
				if (b != null)
				{
					s_Behaviours.Remove(b);
					s_Enabled.Remove(b);
				}
			}
			go.m_Destroyed = true;
			s_Objects.Remove(go);
		}

		// ---------- Instantiate ----------

		internal static Object Instantiate(Object original, Transform parent, bool worldStays, Vector3 position, Quaternion rotation, bool setPose)
		{
			if (ReferenceEquals(original, null) || original.m_Destroyed)
				throw new ArgumentException("The Object you want to instantiate is null.");
			if (original is ScriptableObject)
			{
				ScriptableObject copy = ScriptableObject.Create(original.GetType(), so => CopyFields(original, so, null));
				copy.name = original.name + "(Clone)";
				return copy;
			}
			GameObject source = original as GameObject ?? ((Component)original).gameObject;
			Dictionary<Object, Object> map = new Dictionary<Object, Object>();
			bool wasAsset = s_BuildingAsset;
			s_BuildingAsset = false;
			s_DeferDepth++;
			GameObject clone;
			try
			{
				clone = CloneHierarchy(source, map);
				foreach (KeyValuePair<Object, Object> pair in map)
				{
					if (pair.Key is Component && !(pair.Key is Transform))
						CopyFields(pair.Key, pair.Value, map);
				}
				clone.name = source.name + "(Clone)";
				if (parent != null)
					clone.transform.SetParent(parent, worldStays);
				if (setPose)
				{
					clone.transform.position = position;
					clone.transform.rotation = rotation;
				}
			}
			finally
			{
				s_DeferDepth--;
				s_BuildingAsset = wasAsset;
			}
			Activate(clone);
			return original is GameObject ? clone : map[original];
		}

		static GameObject CloneHierarchy(GameObject source, Dictionary<Object, Object> map)
		{
			GameObject go = new GameObject(source.name, source.transform.GetType());
			go.m_ActiveSelf = source.m_ActiveSelf;
			go.tag = source.tag;
			go.layer = source.layer;
			map[source] = go;
			map[source.transform] = go.transform;
			CopyFields(source.transform, go.transform, map);
			go.transform.localPosition = source.transform.localPosition;
			go.transform.localRotation = source.transform.localRotation;
			go.transform.localScale = source.transform.localScale;
			foreach (Component c in source.m_Components)
			{
				if (c is Transform || c.m_Destroyed)
					continue;
				Component copy = go.AddComponent(c.GetType());
				if (c is Behaviour)
					((Behaviour)copy).enabled = ((Behaviour)c).enabled;
				map[c] = copy;
			}
			foreach (Transform child in source.transform.m_Children)
			{
				GameObject childCopy = CloneHierarchy(child.gameObject, map);
				childCopy.transform.m_Parent = go.transform;
				go.transform.m_Children.Add(childCopy.transform);
			}
			return go;
		}

		static readonly HashSet<Type> s_EngineBases = new HashSet<Type> { typeof(Object), typeof(Component), typeof(Behaviour), typeof(MonoBehaviour), typeof(ScriptableObject), typeof(Transform) };

		// Copies what Unity serializes: for the game's types the public and [SerializeField] fields of serializable types,
		// for the stand-ins' own types every field not marked [NonSerialized]; references inside the copied hierarchy are
		// pointed at the copy's own parts.
		internal static void CopyFields(object source, object target, Dictionary<Object, Object> map)
		{
			for (Type t = source.GetType(); t != null && !s_EngineBases.Contains(t); t = t.BaseType)
			{
				bool engineType = t.Assembly == typeof(Runtime).Assembly;
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (f.IsNotSerialized || f.IsInitOnly)
						continue;
					if (!engineType && !((f.IsPublic || f.IsDefined(typeof(SerializeField), false)) && IsSerializable(f.FieldType)))
						continue;
					f.SetValue(target, CloneValue(f.GetValue(source), map, engineType));
				}
			}
		}

		static bool IsSerializable(Type t)
		{
			if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t))
				return true;
			if (t.IsArray)
				return t.GetArrayRank() == 1 && IsSerializable(t.GetElementType());
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
				return IsSerializable(t.GetGenericArguments()[0]);
			if (t.IsGenericType || t.IsAbstract || t.IsInterface || typeof(Delegate).IsAssignableFrom(t))
				return false;
			return t.IsSerializable || t.Assembly == typeof(Runtime).Assembly;
		}

		static object CloneValue(object value, Dictionary<Object, Object> map, bool engineType)
		{
			// A null class-type field stays null in the copy; Unity's serializer fills a null
			// field of a serializable class with a new instance.
			if (value == null || value is string || value.GetType().IsPrimitive || value.GetType().IsEnum || value is Delegate)
				return value;
			Object o = value as Object;
			if (!ReferenceEquals(o, null))
			{
				Object mapped;
				return map != null && map.TryGetValue(o, out mapped) ? mapped : o;
			}
			Type type = value.GetType();
			if (type.IsArray)
			{
				Array source = (Array)value;
				Array copy = Array.CreateInstance(type.GetElementType(), source.Length);
				for (int i = 0; i < source.Length; i++)
					copy.SetValue(CloneValue(source.GetValue(i), map, engineType), i);
				return copy;
			}
			if (value is IList && type.IsGenericType)
			{
				IList copy = (IList)Activator.CreateInstance(type);
				foreach (object item in (IList)value)
					copy.Add(CloneValue(item, map, engineType));
				return copy;
			}
			if (value is IDictionary && type.IsGenericType)
			{
				IDictionary copy = (IDictionary)Activator.CreateInstance(type);
				foreach (DictionaryEntry e in (IDictionary)value)
					copy[e.Key] = CloneValue(e.Value, map, engineType);
				return copy;
			}
			if (type.Namespace != null && type.Namespace.StartsWith("System"))
				return value;
			if (!engineType && !type.IsSerializable && type.Assembly != typeof(Runtime).Assembly)
				return type.IsValueType ? value : null;
			// The copy keeps the value's runtime type; Unity's serializer stores a plain
			// serializable class by its field's declared type, so a subclass comes back as the
			// base class.
			object clone = type.IsValueType ? value : type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null ? Activator.CreateInstance(type, true) : System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(type);
			if (type.IsValueType)
			{
				object boxed = clone;
				CopyFields(value, boxed, map);
				return boxed;
			}
			CopyFields(value, clone, map);
			return clone;
		}
	}
}
