using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

namespace JalriNor.Global.Dhud
{
	/// <summary>
	/// Collects the items that the debug modules add, in the order added.
	/// </summary>
	public class ZDhudMenuBuilder
	{
		private readonly List<ZDhudMenuItem> _items = new List<ZDhudMenuItem>();

		public IList<ZDhudMenuItem> items
		{
			get { return _items.AsReadOnly(); }
		}

		public void AddButton(string path, object context, Action<object> action)
		{
			Add(new ZDhudMenuItem(ZDhudMenuItem.Kind.Button, path, context, action, null, null));
		}

		/// <summary>
		/// An integer editor; a new value is held between min and max.
		/// </summary>
		public void AddEditInt(string path, object context, Func<object, int> getter, Action<object, int> setter, int min, int max)
		{
			Add(new ZDhudMenuItem(ZDhudMenuItem.Kind.EditInt, path, context, null,
				x => getter(x).ToString(CultureInfo.InvariantCulture),
				(x, value) => setter(x, Mathf.Clamp(ZDhudMenuItem.ParseInt(value), min, max))));
		}

		public void AddEditString(string path, object context, Func<object, string> getter, Action<object, string> setter, bool multiline)
		{
			Add(new ZDhudMenuItem(ZDhudMenuItem.Kind.EditString, path, context, null, getter, setter));
		}

		/// <summary>
		/// A choice of one option: its value is the chosen option, and a new value is an option or
		/// its index.
		/// </summary>
		public void AddRadioGroup(string path, object context, IList<string> options, bool horizontal, Func<object, int> getter, Action<object, int> setter)
		{
			Add(new ZDhudMenuItem(ZDhudMenuItem.Kind.RadioGroup, path, context, null,
				x =>
				{
					int index = getter(x);
					return index >= 0 && index < options.Count ? options[index] : null;
				},
				(x, value) =>
				{
					int index = options.IndexOf(value);
					if (index < 0)
					{
						index = ZDhudMenuItem.ParseInt(value);
					}

					if (index < 0 || index >= options.Count)
					{
						throw new ArgumentOutOfRangeException("value", value, path + " has no such option");
					}

					setter(x, index);
				},
				options));
		}

		public void AddTrackBool(string path, object context, Func<object, bool> getter)
		{
			Add(new ZDhudMenuItem(ZDhudMenuItem.Kind.TrackBool, path, context, null, x => getter(x) ? "true" : "false", null));
		}

		public void AddTrackString(string path, object context, Func<object, string> getter)
		{
			Add(new ZDhudMenuItem(ZDhudMenuItem.Kind.TrackString, path, context, null, getter, null));
		}

		private void Add(ZDhudMenuItem item)
		{
			_items.Add(item);
		}
	}
}
