// Stand-ins for UnityEngine.Application, Resources, TextAsset, Screen, Resolution, Cursor, QualitySettings and
// SystemLanguage (Unity engine, not available here): data lives in real folders, settings are kept as set.
using System;
using System.IO;
using System.Linq;

namespace UnityEngine
{
	public enum SystemLanguage { Afrikaans, Arabic, Basque, Belarusian, Bulgarian, Catalan, Chinese, Czech, Danish, Dutch, English, Estonian, Faroese, Finnish, French, German, Greek, Hebrew, Icelandic = 19, Indonesian, Italian, Japanese, Korean, Latvian, Lithuanian, Norwegian, Polish, Portuguese, Romanian, Russian, SerboCroatian, Slovak, Slovenian, Spanish, Swedish, Thai, Turkish, Ukrainian, Vietnamese, ChineseSimplified, ChineseTraditional, Unknown }

	public class Application
	{
		internal static bool s_CancelQuit;

		public static string persistentDataPath
		{
			get
			{
				Directory.CreateDirectory(StandIn.PersistentDataPath);
				return StandIn.PersistentDataPath;
			}
		}

		public static bool isEditor
		{
			get { return StandIn.IsEditor; }
		}

		/// <summary>
		/// Fixed true here; Unity gives false in the editor outside Play mode.
		/// </summary>
		public static bool isPlaying
		{
			get { return true; }
		}

		public static SystemLanguage systemLanguage
		{
			get { return StandIn.SystemLanguage; }
		}

		/// <summary>
		/// A quit that no receiver cancels only sets StandIn.QuitRequested here; Unity's player
		/// closes, and the editor ignores the call.
		/// </summary>
		public static void Quit()
		{
			s_CancelQuit = false;
			Runtime.Broadcast("OnApplicationQuit", null, false);
			if (!s_CancelQuit)
				StandIn.QuitRequested = true;
		}

		public static void CancelQuit()
		{
			s_CancelQuit = true;
		}
	}

	public class TextAsset : Object
	{
		public string text { get; internal set; }

		/// <summary>
		/// Re-encodes text as UTF-8 here; Unity gives the file's raw bytes, so content that is not
		/// UTF-8 can come back changed.
		/// </summary>
		public byte[] bytes
		{
			get { return global::System.Text.Encoding.UTF8.GetBytes(text); }
		}
	}

	public sealed class Resources
	{
		// The files shipped under the output's Resources folder; art has no file and loads as a blank placeholder.
		static string File(string path)
		{
			string folder = Path.Combine(AppContext.BaseDirectory, "Resources", Path.GetDirectoryName(path) ?? "");
			if (!Directory.Exists(folder))
				return null;
			return Directory.GetFiles(folder).FirstOrDefault(f => Path.GetFileNameWithoutExtension(f) == Path.GetFileName(path));
		}

		public static T Load<T>(string path) where T : Object
		{
			return (T)Load(path, typeof(T));
		}

		public static Object Load(string path)
		{
			return Load(path, typeof(Object));
		}

		public static Object Load(string path, Type type)
		{
			if (type == typeof(TextAsset) || type == typeof(Object))
			{
				string file = File(path);
				if (file == null)
					return null;
				return new TextAsset { name = Path.GetFileName(path), text = global::System.IO.File.ReadAllText(file) };
			}
			// Other types give a blank named instance even for a path with no asset; Unity gives
			// null there.
			Object blank = (Object)Activator.CreateInstance(type, true);
			blank.name = Path.GetFileName(path);
			return blank;
		}

		public static T[] LoadAll<T>(string path) where T : Object
		{
			// One element, possibly null, in this stub; Unity gives every asset under the path, or
			// an empty array.
			return new[] { Load<T>(path) };
		}

		public static void UnloadAsset(Object assetToUnload)
		{
		}

		public static AsyncOperation UnloadUnusedAssets()
		{
			return new AsyncOperation { isDone = true, progress = 1f };
		}

		public static Object[] FindObjectsOfTypeAll(Type type)
		{
			Object[] found = Runtime.AllGameObjects().SelectMany(g => g.GetComponents(type).Cast<Object>().Concat(type.IsInstanceOfType(g) ? new Object[] { g } : new Object[0])).ToArray();
			Array typed = Array.CreateInstance(type, found.Length);
			Array.Copy(found, typed, found.Length);
			return (Object[])typed;
		}

		public static T[] FindObjectsOfTypeAll<T>() where T : Object
		{
			return (T[])FindObjectsOfTypeAll(typeof(T));
		}
	}

	public struct Resolution
	{
		public int width { get; set; }
		public int height { get; set; }
		public int refreshRate { get; set; }

		public override string ToString()
		{
			return width + " x " + height + " @ " + refreshRate + "Hz";
		}
	}

	public sealed class Screen
	{
		// The stand-in's monitor: the modes it offers, the largest being its desktop mode.
		static readonly Resolution[] s_Modes =
		{
			new Resolution { width = 1280, height = 720, refreshRate = 60 },
			new Resolution { width = 1600, height = 900, refreshRate = 60 },
			new Resolution { width = 1920, height = 1080, refreshRate = 60 },
		};
		static Resolution s_Current = s_Modes[2];

		public static Resolution[] resolutions
		{
			get { return (Resolution[])s_Modes.Clone(); }
		}

		public static Resolution currentResolution
		{
			get { return s_Current; }
		}

		public static int width
		{
			get { return s_Current.width; }
		}

		public static int height
		{
			get { return s_Current.height; }
		}

		public static bool fullScreen { get; set; } = true;

		public static void SetResolution(int width, int height, bool fullscreen)
		{
			SetResolution(width, height, fullscreen, 0);
		}

		public static void SetResolution(int width, int height, bool fullscreen, int preferredRefreshRate)
		{
			s_Current = new Resolution { width = width, height = height, refreshRate = preferredRefreshRate == 0 ? 60 : preferredRefreshRate };
			fullScreen = fullscreen;
		}
	}

	public enum CursorLockMode { None, Locked, Confined }

	public class Cursor
	{
		public static bool visible { get; set; } = true;
		public static CursorLockMode lockState { get; set; }
	}

	public enum ShadowQuality { Disable, HardOnly, All }

	public enum ShadowResolution { Low, Medium, High, VeryHigh }

	public sealed class QualitySettings
	{
		static int s_Level = 5;

		public static string[] names
		{
			get { return new[] { "Very Low", "Low", "Medium", "High", "Very High", "Ultra" }; }
		}

		public static int GetQualityLevel()
		{
			return s_Level;
		}

		public static void SetQualityLevel(int index, bool applyExpensiveChanges = true)
		{
			s_Level = global::System.Math.Max(0, global::System.Math.Min(index, names.Length - 1));
		}

		public static int vSyncCount { get; set; } = 1;
		public static ShadowQuality shadows { get; set; } = ShadowQuality.All;
		public static ShadowResolution shadowResolution { get; set; } = ShadowResolution.Medium;
		public static float shadowDistance { get; set; } = 150f;
		public static bool realtimeReflectionProbes { get; set; } = true;
	}
}
