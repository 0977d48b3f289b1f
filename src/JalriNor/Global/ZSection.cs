using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;
using UnityEngine;

namespace JalriNor.Global
{
	/// <summary>
	/// A tree of named values: numbers, strings, flags, nested sections and arrays. A config is one
	/// section, read from a JSON object in the resources folder: {"server_url": "ws://...",
	/// "urls": {"google": "..."}} gives GetValue&lt;string&gt;("server_url") and
	/// GetValue&lt;string&gt;("urls", "google").
	/// </summary>
	public class ZSection
	{
		private Dictionary<string, object> _values;

		public string name { get; private set; }

		public ZSection(Dictionary<string, object> values)
		{
			_values = values ?? new Dictionary<string, object>();
		}

		/// <summary>
		/// The section in the JSON text asset at path (without extension) under the resources
		/// folder, named after the file; null when there is no such asset.
		/// </summary>
		public static ZSection LoadFromResources(string path)
		{
			var asset = Resources.Load<TextAsset>(path);
			if (asset == null)
			{
				return null;
			}

			var section = FromJson(JObject.Parse(asset.text));
			section.name = path.Substring(path.LastIndexOf('/') + 1);
			return section;
		}

		/// <summary>
		/// The value at the path of keys, converted to T: a number read as another number type is
		/// converted. A missing key throws KeyNotFoundException naming it.
		/// </summary>
		public T GetValue<T>(params string[] path)
		{
			return Convert<T>(Find(path));
		}

		/// <summary>
		/// Sets the value at the path of keys, making the sections on the way when they are missing.
		/// </summary>
		public void SetupValue<T>(T value, params string[] path)
		{
			ZSection section = this;
			for (int i = 0; i < path.Length - 1; i++)
			{
				object next;
				if (!section._values.TryGetValue(path[i], out next) || !(next is ZSection))
				{
					next = new ZSection(null);
					section._values[path[i]] = next;
				}

				section = (ZSection) next;
			}

			section._values[path[path.Length - 1]] = value;
		}

		#region Arrays

		public bool HasArray(string key)
		{
			object value;
			return _values.TryGetValue(key, out value) && value is IList;
		}

		public int GetArrayLength(string key)
		{
			return HasArray(key) ? ((IList) _values[key]).Count : 0;
		}

		/// <summary>
		/// The items of the array under key, each converted to T; nothing when there is no array.
		/// </summary>
		public IEnumerable<T> EnArray<T>(string key)
		{
			if (!HasArray(key))
			{
				return Enumerable.Empty<T>();
			}

			return ((IList) _values[key]).Cast<object>().Select(Convert<T>).ToList();
		}

		public bool HasArrayValue<T>(T value, string key)
		{
			return HasArray(key) && ((IList) _values[key]).Contains(value);
		}

		/// <summary>
		/// Appends value to the array under key, making the array when there is none.
		/// </summary>
		public void AddArrayValue(object value, string key)
		{
			if (!HasArray(key))
			{
				_values[key] = new List<object>();
			}

			((IList) _values[key]).Add(value);
		}

		public void RemoveArrayValue(object value, string key)
		{
			if (HasArray(key))
			{
				((IList) _values[key]).Remove(value);
			}
		}

		#endregion

		private object Find(string[] path)
		{
			ZSection section = this;
			object value = null;
			for (int i = 0; i < path.Length; i++)
			{
				if (section == null || !section._values.TryGetValue(path[i], out value))
				{
					throw new KeyNotFoundException(string.Format("no value \"{0}\" in section \"{1}\"", string.Join("/", path), name));
				}

				section = value as ZSection;
			}

			return value;
		}

		private static T Convert<T>(object value)
		{
			if (value == null || value is T)
			{
				return (T) value;
			}

			Type target = Nullable.GetUnderlyingType(typeof(T)) ?? typeof(T);
			if (target.IsEnum)
			{
				return (T) Enum.Parse(target, value.ToString(), true);
			}

			return (T) System.Convert.ChangeType(value, target, System.Globalization.CultureInfo.InvariantCulture);
		}

		private static ZSection FromJson(JObject json)
		{
			var values = new Dictionary<string, object>();
			foreach (JProperty property in json.Properties())
			{
				values[property.Name] = FromToken(property.Value);
			}

			return new ZSection(values);
		}

		private static object FromToken(JToken token)
		{
			switch (token.Type)
			{
				case JTokenType.Object:
					return FromJson((JObject) token);
				case JTokenType.Array:
					return token.Select(FromToken).ToList();
				case JTokenType.Null:
					return null;
				default:
					return ((JValue) token).Value;
			}
		}
	}
}
