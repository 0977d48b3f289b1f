// Stand-in for UnityEngine.Debug: messages go to standard error and to Application.logMessageReceived.
using System;

namespace UnityEngine
{
	public enum LogType
	{
		Error,
		Assert,
		Warning,
		Log,
		Exception,
	}

	public static class Debug
	{
		static void Write(LogType type, string message, string stackTrace)
		{
			Application.RaiseLog(message, stackTrace, type);
			Console.Error.WriteLine("[" + type + "] " + message);
		}

		/// <summary>
		/// Log and LogWarning pass an empty stack trace to logMessageReceived here. Unity records
		/// one for them.
		/// </summary>
		public static void Log(object message) { Write(LogType.Log, Convert.ToString(message), ""); }
		public static void LogWarning(object message) { Write(LogType.Warning, Convert.ToString(message), ""); }
		public static void LogError(object message) { Write(LogType.Error, Convert.ToString(message), Environment.StackTrace); }
		public static void LogException(Exception exception) { Write(LogType.Exception, exception.GetType().Name + ": " + exception.Message, exception.ToString()); }
		public static void LogException(Exception exception, Object context) { LogException(exception); }
	}
}
