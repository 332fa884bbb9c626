// Stand-in for UnityEngine.SceneManagement (Unity engine, not available here): loading a scene unloads every object not
// kept by DontDestroyOnLoad, then builds the scene with the builder the host registered under its name (scenes are
// not written here), as Unity loads them: on the next frame, or over frames for LoadSceneAsync.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.SceneManagement
{
	public enum LoadSceneMode { Single, Additive }

	public struct Scene
	{
		readonly int m_Handle;

		internal Scene(int handle)
		{
			m_Handle = handle;
		}

		public int handle
		{
			get { return m_Handle; }
		}

		public string name
		{
			get { return m_Handle < 0 ? "DontDestroyOnLoad" : SceneManager.NameOf(m_Handle); }
		}
	}

	public class SceneManager
	{
		internal static readonly List<string> s_Names = new List<string>();
		internal static readonly Dictionary<string, Action> s_Builders = new Dictionary<string, Action>();
		static readonly Dictionary<int, string> s_Handles = new Dictionary<int, string>();
		internal static int s_ActiveHandle;
		static int s_NextHandle;
		static readonly List<KeyValuePair<AsyncOperation, string>> s_Pending = new List<KeyValuePair<AsyncOperation, string>>();
		static readonly Dictionary<AsyncOperation, LoadSceneMode> s_Modes = new Dictionary<AsyncOperation, LoadSceneMode>();

		internal static string NameOf(int handle)
		{
			string n;
			return s_Handles.TryGetValue(handle, out n) ? n : "";
		}

		internal static void Register(string name, Action builder)
		{
			if (!s_Names.Contains(name))
				s_Names.Add(name);
			s_Builders[name] = builder;
		}

		internal static void Reset()
		{
			s_Pending.Clear();
			s_Modes.Clear();
			s_Handles.Clear();
			s_ActiveHandle = 0;
			Runtime.s_CurrentScene = 0;
		}

		public static Scene GetActiveScene()
		{
			return new Scene(s_ActiveHandle);
		}

		public static void LoadScene(string sceneName)
		{
			LoadScene(sceneName, LoadSceneMode.Single);
		}

		public static void LoadScene(int sceneBuildIndex)
		{
			// Build index here is the order in which scenes were registered, and an index outside
			// that list throws, while Unity reads the index from the build settings and logs an
			// error for an index that is not there.
			LoadScene(s_Names[sceneBuildIndex], LoadSceneMode.Single);
		}

		public static void LoadScene(string sceneName, LoadSceneMode mode)
		{
			AsyncOperation op = Queue(sceneName, mode);
			if (op != null)
				op.progress = 0.9f;
		}

		public static AsyncOperation LoadSceneAsync(string sceneName)
		{
			return LoadSceneAsync(sceneName, LoadSceneMode.Single);
		}

		public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode)
		{
			return Queue(sceneName, mode);
		}

		static AsyncOperation Queue(string sceneName, LoadSceneMode mode)
		{
			if (!s_Builders.ContainsKey(sceneName))
			{
				Debug.LogError("Scene '" + sceneName + "' couldn't be loaded because it has not been added to the build settings or the AssetBundle has not been loaded.");
				return null;
			}
			AsyncOperation op = new AsyncOperation();
			s_Pending.Add(new KeyValuePair<AsyncOperation, string>(op, sceneName));
			s_Modes[op] = mode;
			return op;
		}

		// Called by the frame loop: an async load reaches 0.9 on its first frame and is activated on a later one,
		// once allowSceneActivation is true.
		internal static void ApplyPending()
		{
			foreach (KeyValuePair<AsyncOperation, string> p in s_Pending.ToArray())
			{
				AsyncOperation op = p.Key;
				if (op.progress < 0.9f)
				{
					op.progress = 0.9f;
					continue;
				}
				if (!op.allowSceneActivation)
					continue;
				s_Pending.Remove(p);
				Load(p.Value, s_Modes[op]);
				op.progress = 1f;
				op.isDone = true;
			}
		}

		internal static void Load(string sceneName, LoadSceneMode mode)
		{
			if (mode == LoadSceneMode.Single)
			{
				foreach (GameObject go in Runtime.AllGameObjects())
				{
					if (go.transform.parent == null && !go.m_DontDestroy)
						Runtime.DestroyNow(go);
				}
			}
			int handle = ++s_NextHandle;
			s_Handles[handle] = sceneName;
			if (mode == LoadSceneMode.Single)
				s_ActiveHandle = handle;
			int previous = Runtime.s_CurrentScene;
			Runtime.s_CurrentScene = handle;
			Runtime.BeginBuild();
			try
			{
				s_Builders[sceneName]();
			}
			catch (Exception e)
			{
				Debug.LogException(e);
			}
			finally
			{
				Runtime.EndBuild();
				Runtime.s_CurrentScene = mode == LoadSceneMode.Single ? handle : previous;
			}
		}
	}
}
