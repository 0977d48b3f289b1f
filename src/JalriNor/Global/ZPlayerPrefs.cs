using UnityEngine;

namespace JalriNor.Global
{
	/// <summary>
	/// The game's access to the values kept on the device between starts.
	/// </summary>
	public static class ZPlayerPrefs
	{
		public static bool HasKey(string key)
		{
			return PlayerPrefs.HasKey(key);
		}

		public static int GetInt(string key, int defaultValue = 0)
		{
			return PlayerPrefs.GetInt(key, defaultValue);
		}

		public static void SetInt(string key, int value)
		{
			PlayerPrefs.SetInt(key, value);
		}

		public static string GetString(string key, string defaultValue = "")
		{
			return PlayerPrefs.GetString(key, defaultValue);
		}

		public static void SetString(string key, string value)
		{
			PlayerPrefs.SetString(key, value);
		}

		public static void DeleteKey(string key)
		{
			PlayerPrefs.DeleteKey(key);
		}

		/// <summary>
		/// Writes the values out now rather than when the application quits.
		/// </summary>
		public static void Save()
		{
			PlayerPrefs.Save();
		}
	}
}
