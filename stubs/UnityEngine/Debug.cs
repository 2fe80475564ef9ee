// Stand-in for the Unity engine: Debug (log to standard output and to the Application log callback) and LogType.
using System;

namespace UnityEngine
{
	public enum LogType
	{
		Error = 0,
		Assert = 1,
		Warning = 2,
		Log = 3,
		Exception = 4,
	}

	public static class Debug
	{
		static bool s_inCallback;

		public static void Log(object message)
		{
			Write(LogType.Log, message);
		}

		public static void LogWarning(object message)
		{
			Write(LogType.Warning, message);
		}

		public static void LogError(object message)
		{
			Write(LogType.Error, message);
		}

		public static void LogException(Exception exception)
		{
			string condition = exception.GetType().Name + ": " + exception.Message;
			System.Console.Out.WriteLine("Exception: " + exception);
			System.Console.Out.Flush();
			Notify(condition, exception.StackTrace ?? string.Empty, LogType.Exception);
		}

		// "Warning: ", "Error: " or "Assert: " before all but plain logs.
		static void Write(LogType type, object message)
		{
			string text = message != null ? message.ToString() : "Null";
			System.Console.Out.WriteLine(type == LogType.Log ? text : type + ": " + text);
			System.Console.Out.Flush();
			if (Application.s_logCallback != null)
				Notify(text, new System.Diagnostics.StackTrace(2, true).ToString(), type);
		}

		// The registered callback, not re-entered when it logs itself.
		static void Notify(string condition, string stackTrace, LogType type)
		{
			Application.LogCallback callback = Application.s_logCallback;
			if (callback == null || s_inCallback)
				return;
			s_inCallback = true;
			try
			{
				callback(condition, stackTrace, type);
			}
			finally
			{
				s_inCallback = false;
			}
		}
	}
}
