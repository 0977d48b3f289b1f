// Stand-in for UnityEngine.Debug and the logger: messages go to standard error and to Application.logMessageReceived.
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

	public interface ILogger
	{
		bool logEnabled { get; set; }
		LogType filterLogType { get; set; }
	}

	internal sealed class Logger : ILogger
	{
		public bool logEnabled { get; set; } = true;
		public LogType filterLogType { get; set; } = LogType.Log;
	}

	public static class Debug
	{
		static readonly Logger _logger = new Logger();

		public static ILogger unityLogger
		{
			get { return _logger; }
		}

		public static bool isDebugBuild
		{
			get { return true; }
		}

		internal static void Write(LogType type, string message, string stackTrace)
		{
			Application.RaiseLog(message, stackTrace, type);
			if (!_logger.logEnabled || (int)type > (int)_logger.filterLogType && type != LogType.Exception)
				return;
			Console.Error.WriteLine("[" + type + "] " + message);
		}

		public static void Log(object message) { Write(LogType.Log, Convert.ToString(message), ""); }
		public static void Log(object message, Object context) { Log(message); }
		public static void LogFormat(string format, params object[] args) { Log(string.Format(format, args)); }
		public static void LogFormat(Object context, string format, params object[] args) { Log(string.Format(format, args)); }
		public static void LogWarning(object message) { Write(LogType.Warning, Convert.ToString(message), ""); }
		public static void LogWarning(object message, Object context) { LogWarning(message); }
		public static void LogWarningFormat(string format, params object[] args) { LogWarning(string.Format(format, args)); }
		public static void LogWarningFormat(Object context, string format, params object[] args) { LogWarning(string.Format(format, args)); }
		public static void LogError(object message) { Write(LogType.Error, Convert.ToString(message), Environment.StackTrace); }
		public static void LogError(object message, Object context) { LogError(message); }
		public static void LogErrorFormat(string format, params object[] args) { LogError(string.Format(format, args)); }
		public static void LogErrorFormat(Object context, string format, params object[] args) { LogError(string.Format(format, args)); }
		public static void LogException(Exception exception) { Write(LogType.Exception, exception.GetType().Name + ": " + exception.Message, exception.ToString()); }
		public static void LogException(Exception exception, Object context) { LogException(exception); }

		public static void LogAssertion(object message) { Write(LogType.Assert, Convert.ToString(message), Environment.StackTrace); }

		public static void Assert(bool condition)
		{
			if (!condition)
				LogAssertion("Assertion failed");
		}

		public static void Assert(bool condition, object message)
		{
			if (!condition)
				LogAssertion(message);
		}

		public static void Assert(bool condition, string message)
		{
			if (!condition)
				LogAssertion(message);
		}

		public static void AssertFormat(bool condition, string format, params object[] args)
		{
			if (!condition)
				LogAssertion(string.Format(format, args));
		}

		public static void Break()
		{
		}

		public static void DrawLine(Vector3 start, Vector3 end, Color color = default(Color), float duration = 0f, bool depthTest = true)
		{
		}

		public static void DrawRay(Vector3 start, Vector3 dir, Color color = default(Color), float duration = 0f, bool depthTest = true)
		{
		}
	}
}
