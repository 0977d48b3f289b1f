// Stand-in for UnityEngine.PlayerPrefs: keys and values kept in Application.persistentDataPath/playerprefs.json
// (FENRINO_DATA names that folder). Written on Save and on every change.
using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace UnityEngine
{
	public static class PlayerPrefs
	{
		static readonly object _lock = new object();
		static Dictionary<string, JValue> _values;

		static string FilePath
		{
			get { return Path.Combine(Application.persistentDataPath, "playerprefs.json"); }
		}

		static Dictionary<string, JValue> Values
		{
			get
			{
				if (_values == null)
				{
					_values = new Dictionary<string, JValue>();
					string file = FilePath;
					if (File.Exists(file))
					{
						var stored = JsonConvert.DeserializeObject<Dictionary<string, JValue>>(File.ReadAllText(file));
						if (stored != null)
							_values = stored;
					}
				}
				return _values;
			}
		}

		/// <summary>
		/// Unity keeps changes in memory until Save or the application quits; here every change
		/// rewrites the whole file at once.
		/// </summary>
		static void Set(string key, JValue value)
		{
			lock (_lock)
			{
				Values[key] = value;
				Write();
			}
		}

		static JValue Get(string key)
		{
			lock (_lock)
				return Values.TryGetValue(key, out JValue value) ? value : null;
		}

		public static void SetInt(string key, int value) { Set(key, new JValue(value)); }
		public static void SetFloat(string key, float value) { Set(key, new JValue(value)); }
		public static void SetString(string key, string value) { Set(key, new JValue(value ?? "")); }

		// A value of another kind than asked for reads as the default, as in the engine.
		public static int GetInt(string key, int defaultValue = 0)
		{
			JValue v = Get(key);
			return v != null && v.Type == JTokenType.Integer ? v.Value<int>() : defaultValue;
		}

		public static float GetFloat(string key, float defaultValue = 0f)
		{
			JValue v = Get(key);
			return v != null && v.Type == JTokenType.Float ? v.Value<float>() : defaultValue;
		}

		public static string GetString(string key, string defaultValue = "")
		{
			JValue v = Get(key);
			return v != null && v.Type == JTokenType.String ? v.Value<string>() : defaultValue;
		}

		public static bool HasKey(string key)
		{
			lock (_lock)
				return Values.ContainsKey(key);
		}

		public static void DeleteKey(string key)
		{
			lock (_lock)
			{
				if (Values.Remove(key))
					Write();
			}
		}

		public static void DeleteAll()
		{
			lock (_lock)
			{
				Values.Clear();
				Write();
			}
		}

		public static void Save()
		{
			lock (_lock)
				Write();
		}

		static void Write()
		{
			string file = FilePath;
			string temp = file + ".tmp";
			File.WriteAllText(temp, JsonConvert.SerializeObject(Values, Formatting.Indented));
			File.Move(temp, file, true);
		}

		// Forgets the values in memory; the next use reads the file again.
		internal static void ResetCache()
		{
			lock (_lock)
				_values = null;
		}
	}
}
