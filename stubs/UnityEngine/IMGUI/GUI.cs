// Stand-in for UnityEngine.GUI, GUILayout, GUIStyle and GUIStyleState (Unity engine, not available here): the immediate-mode GUI draws nothing; the labels drawn in the latest frame are kept for the host to read.
using System.Collections.Generic;

namespace UnityEngine
{
	public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }

	public class GUI
	{
		static List<string> s_Labels = new List<string>();
		static int s_LabelFrame = -1;

		static GUI()
		{
			StandIn.Resetting += () =>
			{
				s_Labels.Clear();
				s_LabelFrame = -1;
			};
		}

		public static void Label(Rect position, string text, GUIStyle style)
		{
			Record(text);
		}

		internal static void Record(string text)
		{
			if (s_LabelFrame != Time.frameCount)
			{
				s_Labels.Clear();
				s_LabelFrame = Time.frameCount;
			}
			s_Labels.Add(text);
		}

		// stand-in's own: the texts of the labels drawn in the latest frame's OnGUI (e.g. the voice-over subtitles the game
		// draws when there is no subtitle canvas), empty if none was drawn in that frame.
		public static IEnumerable<string> DrawnLabels
		{
			get { return s_LabelFrame == Time.frameCount ? s_Labels.ToArray() : new string[0]; }
		}
	}

	public class GUILayout
	{
		public static void Label(string text, params GUILayoutOption[] options)
		{
			GUI.Record(text);
		}

		public static void Space(float pixels)
		{
		}
	}

	public sealed class GUILayoutOption
	{
		GUILayoutOption()
		{
		}
	}

	public sealed class GUIStyle
	{
		public int fontSize { get; set; }
		public TextAnchor alignment { get; set; } = TextAnchor.UpperLeft;
		public GUIStyleState normal { get; set; } = new GUIStyleState();
	}

	public sealed class GUIStyleState
	{
		public Color textColor { get; set; } = Color.black;
	}
}
