// Stand-in for UnityEngine.Application, Screen, QualitySettings, SleepTimeout, SystemInfo and Handheld: plain values.
// persistentDataPath is the folder named by FENRINO_DATA, or ~/.fenrino; OpenURL records the URLs it is given.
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
		WebGLPlayer = 17,
	}

	public enum NetworkReachability
	{
		NotReachable,
		ReachableViaCarrierDataNetwork,
		ReachableViaLocalAreaNetwork,
	}

	public enum SystemLanguage
	{
		Afrikaans, Arabic, Basque, Belarusian, Bulgarian, Catalan, Chinese, Czech, Danish, Dutch, English, Estonian,
		Faroese, Finnish, French, German, Greek, Hebrew, Hugarian, Icelandic, Indonesian, Italian, Japanese, Korean,
		Latvian, Lithuanian, Norwegian, Polish, Portuguese, Romanian, Russian, SerboCroatian, Slovak, Slovenian,
		Spanish, Swedish, Thai, Turkish, Ukrainian, Vietnamese, ChineseSimplified, ChineseTraditional, Unknown,
		Hungarian = Hugarian,
	}

	public static class Application
	{
		static readonly List<string> _openedUrls = new List<string>();

		public delegate void LogCallback(string condition, string stackTrace, LogType type);

		public static event LogCallback logMessageReceived;
		public static event LogCallback logMessageReceivedThreaded;
		public static event Action quitting;
		public static event Action<bool> focusChanged;

		public static RuntimePlatform platform { get; set; } = RuntimePlatform.LinuxPlayer;
		public static string version { get; set; } = "1.0.0";
		public static string identifier { get; set; } = "com.fenrino.game";
		public static string productName { get; set; } = "FenriNo";
		public static string companyName { get; set; } = "FenriNo";
		public static string unityVersion { get { return "2019.4.0f1"; } }
		public static bool isEditor { get; set; }
		public static bool isPlaying { get { return true; } }
		public static bool isMobilePlatform { get { return platform == RuntimePlatform.Android || platform == RuntimePlatform.IPhonePlayer; } }
		public static bool isFocused { get { return true; } }
		public static bool runInBackground { get; set; } = true;
		public static int targetFrameRate { get; set; } = -1;
		public static NetworkReachability internetReachability { get; set; } = NetworkReachability.ReachableViaLocalAreaNetwork;
		public static SystemLanguage systemLanguage { get; set; } = SystemLanguage.English;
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

		public static string temporaryCachePath
		{
			get
			{
				string path = Path.Combine(persistentDataPath, "cache");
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
			Quit(0);
		}

		public static void Quit(int exitCode)
		{
			if (isQuitting)
				return;
			isQuitting = true;
			quitting?.Invoke();
		}

		internal static void RaiseLog(string message, string stackTrace, LogType type)
		{
			logMessageReceived?.Invoke(message, stackTrace, type);
			logMessageReceivedThreaded?.Invoke(message, stackTrace, type);
		}

		internal static void ResetState()
		{
			_openedUrls.Clear();
			isQuitting = false;
			targetFrameRate = -1;
			internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
		}
	}

	public struct Resolution
	{
		public int width;
		public int height;
		public int refreshRate;
	}

	public enum ScreenOrientation
	{
		Unknown,
		Portrait,
		PortraitUpsideDown,
		LandscapeLeft,
		LandscapeRight,
		AutoRotation,
	}

	public static class Screen
	{
		public static int width { get; set; } = 1080;
		public static int height { get; set; } = 1920;
		public static float dpi { get; set; } = 326f;
		public static int sleepTimeout { get; set; } = SleepTimeout.SystemSetting;
		public static ScreenOrientation orientation { get; set; } = ScreenOrientation.Portrait;
		public static bool fullScreen { get; set; } = true;
		public static bool autorotateToPortrait { get; set; } = true;
		public static bool autorotateToPortraitUpsideDown { get; set; }
		public static bool autorotateToLandscapeLeft { get; set; }
		public static bool autorotateToLandscapeRight { get; set; }

		public static Rect safeArea
		{
			get { return new Rect(0f, 0f, width, height); }
		}

		public static Resolution currentResolution
		{
			get { return new Resolution { width = width, height = height, refreshRate = 60 }; }
		}

		public static void SetResolution(int w, int h, bool fullscreen)
		{
			width = w;
			height = h;
			fullScreen = fullscreen;
		}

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
		public static int antiAliasing { get; set; }
		public static int masterTextureLimit { get; set; }

		public static int GetQualityLevel()
		{
			return _level;
		}

		public static void SetQualityLevel(int index, bool applyExpensiveChanges = true)
		{
			_level = index;
		}

		static int _level;
	}

	public enum DeviceType
	{
		Unknown,
		Handheld,
		Console,
		Desktop,
	}

	public static class SystemInfo
	{
		static string _deviceId;

		// A stable id for this machine, kept beside the player prefs.
		public static string deviceUniqueIdentifier
		{
			get
			{
				if (_deviceId != null)
					return _deviceId;
				string file = Path.Combine(Application.persistentDataPath, "device-id");
				if (!File.Exists(file))
					File.WriteAllText(file, Guid.NewGuid().ToString("N"));
				_deviceId = File.ReadAllText(file).Trim();
				return _deviceId;
			}
		}

		public static string deviceModel { get { return "Stand-in"; } }
		public static string deviceName { get { return Environment.MachineName; } }
		public static DeviceType deviceType { get { return DeviceType.Desktop; } }
		public static string operatingSystem { get { return Environment.OSVersion.ToString(); } }
		public static int systemMemorySize { get { return 4096; } }
		public static int processorCount { get { return Environment.ProcessorCount; } }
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
