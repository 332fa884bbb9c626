// Stand-in for UnityEngine.Debug (Unity engine, not available here): what is logged is kept, and can be read back
// through StandIn.Logs and StandIn.Errors; lines drawn for the editor are not drawn.
using System;

namespace UnityEngine
{
	public enum LogType { Error, Assert, Warning, Log, Exception }

	public class Debug
	{
		public static void Log(object message)
		{
			StandIn.AddLog(LogType.Log, message);
		}

		public static void Log(object message, Object context)
		{
			StandIn.AddLog(LogType.Log, message);
		}

		public static void LogWarning(object message)
		{
			StandIn.AddLog(LogType.Warning, message);
		}

		public static void LogWarning(object message, Object context)
		{
			StandIn.AddLog(LogType.Warning, message);
		}

		public static void LogError(object message)
		{
			StandIn.AddLog(LogType.Error, message);
		}

		public static void LogError(object message, Object context)
		{
			StandIn.AddLog(LogType.Error, message);
		}

		public static void LogException(Exception exception)
		{
			StandIn.AddLog(LogType.Exception, exception);
		}

		public static void LogException(Exception exception, Object context)
		{
			StandIn.AddLog(LogType.Exception, exception);
		}

		public static void DrawLine(Vector3 start, Vector3 end)
		{
		}

		public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration = 0f)
		{
		}

		public static void DrawRay(Vector3 start, Vector3 dir)
		{
		}

		public static void DrawRay(Vector3 start, Vector3 dir, Color color, float duration = 0f)
		{
		}
	}
}
