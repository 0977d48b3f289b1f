using System.Collections.Generic;

namespace JalriNor.Logic.Actions
{
	/// <summary>
	/// The values an action is played with, by key.
	/// </summary>
	public class ZActionContext
	{
		private Dictionary<string, object> _values = new Dictionary<string, object>();

		/// <summary>
		/// A key set twice keeps the later value.
		/// </summary>
		public void SetupValue(string key, object value)
		{
			_values[key] = value;
		}

		public bool TryGetValue(string key, out object value)
		{
			return _values.TryGetValue(key, out value);
		}
	}
}
