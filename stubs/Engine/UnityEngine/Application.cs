// Stand-in for UnityEngine.Application, Screen, QualitySettings, SleepTimeout and Handheld: plain values.
// persistentDataPath is the folder FENRINO_DATA names, or ~/.fenrino; dataPath is the folder holding the resources
// folder; OpenURL records the URLs it is given and Quit sets isQuitting, for the host to read.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
	public enum RuntimePlatform
	{
		OSXEditor = 0,
		OSXPlayer = 1,
		WindowsPlayer = 2,
		WindowsEditor = 7,
		IPhonePlayer = 8,
		Android = 11,
		LinuxPlayer = 13,
		LinuxEditor = 16,
	}

	public enum NetworkReachability
	{
		NotReachable,
		ReachableViaCarrierDataNetwork,
		ReachableViaLocalAreaNetwork,
	}

	public static class Application
	{
		static readonly List<string> _openedUrls = new List<string>();

		public delegate void LogCallback(string condition, string stackTrace, LogType type);

		// Every Debug message, for a host or test that watches for errors.
		public static event LogCallback logMessageReceived;

		public static RuntimePlatform platform { get; set; } = RuntimePlatform.LinuxPlayer;
		public static string version { get; set; } = "1.0.0";
		public static string identifier { get; set; } = "com.fenrino.game";
		public static bool isEditor { get; set; }
		public static bool isPlaying { get { return true; } }
		public static int targetFrameRate { get; set; } = -1;
		public static NetworkReachability internetReachability { get; set; } = NetworkReachability.ReachableViaLocalAreaNetwork;
		public static bool isQuitting { get; private set; }

		// Where the game keeps its files (FENRINO_DATA, or ~/.fenrino); made on first use.
		public static string persistentDataPath
		{
			get
			{
				string path = Environment.GetEnvironmentVariable("FENRINO_DATA");
				if (string.IsNullOrEmpty(path))
					path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".fenrino");
				Directory.CreateDirectory(path);
				return path;
			}
		}

		// The game's Assets folder: the parent of the resources folder.
		public static string dataPath
		{
			get { return Path.GetDirectoryName(Resources.Folder.TrimEnd('/', '\\')); }
		}

		public static string streamingAssetsPath
		{
			get { return Path.Combine(dataPath, "StreamingAssets"); }
		}

		public static IReadOnlyList<string> openedUrls
		{
			get { return _openedUrls; }
		}

		public static void OpenURL(string url)
		{
			_openedUrls.Add(url);
		}

		public static void Quit()
		{
			isQuitting = true;
		}

		internal static void RaiseLog(string message, string stackTrace, LogType type)
		{
			logMessageReceived?.Invoke(message, stackTrace, type);
		}

		internal static void ResetState()
		{
			_openedUrls.Clear();
			isQuitting = false;
			targetFrameRate = -1;
			internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
		}
	}

	public static class Screen
	{
		public static int width { get; set; } = 1080;
		public static int height { get; set; } = 1920;
		public static int sleepTimeout { get; set; } = SleepTimeout.SystemSetting;

		internal static void ResetState()
		{
			width = 1080;
			height = 1920;
			sleepTimeout = SleepTimeout.SystemSetting;
		}
	}

	public static class SleepTimeout
	{
		public const int NeverSleep = -1;
		public const int SystemSetting = -2;
	}

	public static class QualitySettings
	{
		public static int vSyncCount { get; set; } = 1;
	}

	public static class Handheld
	{
		public static int vibrationCount { get; private set; }

		public static void Vibrate()
		{
			vibrationCount++;
		}
	}
}
