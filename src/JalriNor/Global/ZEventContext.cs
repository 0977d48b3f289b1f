using System;
using System.Collections.Generic;
using System.Text;

namespace JalriNor.Global
{
	/// <summary>
	/// What a handler of an object event receives: the event's name, the object that sent it and
	/// the key/value pairs sent with it. keys keep the order they were sent in.
	/// </summary>
	public class ZEventContext
	{
		private Dictionary<string, object> _values = new Dictionary<string, object>();

		public string eventName { get; private set; }

		public object sender { get; private set; }

		public List<string> keys { get; private set; }

		public ZEventContext(object sender, string eventName)
		{
			this.sender = sender;
			this.eventName = eventName;
			keys = new List<string>();
		}

		/// <summary>
		/// A key sent twice keeps the later value.
		/// </summary>
		public void SetValue(string key, object value)
		{
			if (!_values.ContainsKey(key))
			{
				keys.Add(key);
			}

			_values[key] = value;
		}

		/// <summary>
		/// A key that was not sent gives null.
		/// </summary>
		public object GetValue(string key)
		{
			object value;
			_values.TryGetValue(key, out value);
			return value;
		}

		/// <summary>
		/// A key that was not sent, or a null value, gives the default of T. A number sent as
		/// another number type is converted, for example an int read as a float.
		/// </summary>
		public T GetValue<T>(string key)
		{
			object value = GetValue(key);
			if (value == null)
			{
				return default(T);
			}

			if (value is T)
			{
				return (T) value;
			}

			Type target = Nullable.GetUnderlyingType(typeof(T)) ?? typeof(T);
			if (value is IConvertible && typeof(IConvertible).IsAssignableFrom(target) && !target.IsEnum)
			{
				return (T) Convert.ChangeType(value, target);
			}

			return (T) value;
		}

		public override string ToString()
		{
			var text = new StringBuilder(eventName);
			foreach (string key in keys)
			{
				text.AppendFormat(" {0}={1}", key, _values[key]);
			}

			return text.ToString();
		}
	}
}
