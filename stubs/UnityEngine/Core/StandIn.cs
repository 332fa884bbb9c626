// The stand-in's own calls (Unity has none of these): what the host and the tests use in place of the Unity player,
// to step frames, register and build scenes, make prefabs, send the application messages and read the logs back.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
	public static class StandIn
	{
		static readonly List<KeyValuePair<LogType, string>> s_Logs = new List<KeyValuePair<LogType, string>>();

		// Raised by Reset, so that the other stand-ins (input, sound, Steam) forget their state too.
		public static event Action Resetting;

		public static string PersistentDataPath { get; set; } = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "unity3d", "Welmerio");
		public static bool IsEditor { get; set; }
		public static SystemLanguage SystemLanguage { get; set; } = SystemLanguage.English;
		public static bool QuitRequested { get; set; }

		// Where log lines are echoed as they come (the start prints errors); null keeps them quiet.
		public static TextWriter Echo { get; set; }

		public static float FrameTime
		{
			get { return Runtime.FrameTime; }
		}

		public static IEnumerable<string> Logs
		{
			get { return s_Logs.Select(l => l.Key + ": " + l.Value).ToArray(); }
		}

		public static IEnumerable<string> Errors
		{
			get { return s_Logs.Where(l => l.Key == LogType.Error || l.Key == LogType.Exception).Select(l => l.Value).ToArray(); }
		}

		internal static void AddLog(LogType type, object message)
		{
			string text = message == null ? "Null" : message.ToString();
			s_Logs.Add(new KeyValuePair<LogType, string>(type, text));
			if (Echo != null && (type == LogType.Error || type == LogType.Exception))
			{
				string[] lines = text.Split('\n');
				Echo.WriteLine("ERROR " + string.Join(" ", lines.Take(4).Select(l => l.Trim())));
			}
		}

		// Everything destroyed, time back at zero, logs and the other stand-ins' state cleared; registered scenes stay.
		public static void Reset()
		{
			Runtime.Reset();
			SceneManager.Reset();
			Time.Reset();
			s_Logs.Clear();
			QuitRequested = false;
			if (Resetting != null)
				Resetting();
		}

		public static void Step(int frames = 1)
		{
			for (int i = 0; i < frames && !QuitRequested; i++)
				Runtime.Step();
		}

		// Steps frames until this many seconds of unscaled time have passed.
		public static void Wait(float seconds)
		{
			Step(Mathf.CeilToInt(seconds / Runtime.FrameTime - 1e-4f));
		}

		public static void RegisterScene(string name, Action build)
		{
			SceneManager.Register(name, build);
		}

		// Loads a registered scene now, as the player does for its first scene.
		public static void LoadScene(string name)
		{
			SceneManager.Load(name, LoadSceneMode.Single);
		}

		// Builds objects as a scene holds them: their fields are set before Awake and OnEnable, which come at the end.
		public static T Build<T>(Func<T> build)
		{
			Runtime.BeginBuild();
			try
			{
				return build();
			}
			finally
			{
				Runtime.EndBuild();
			}
		}

		// Makes a prefab: objects kept out of every scene, never awoken, copied into a scene by Instantiate.
		public static GameObject Prefab(Func<GameObject> build)
		{
			bool was = Runtime.s_BuildingAsset;
			Runtime.s_BuildingAsset = true;
			try
			{
				return build();
			}
			finally
			{
				Runtime.s_BuildingAsset = was;
			}
		}

		// Restarts Random's sequence from seed, so that a test knows the draws to come.
		public static void SeedRandom(int seed)
		{
			Random.generator = new System.Random(seed);
		}

		// The application messages the operating system brings (focus and pause).
		public static void SendApplicationMessage(string message, bool value)
		{
			Runtime.Broadcast(message, value, true);
		}
	}
}
