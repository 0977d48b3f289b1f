using System;
using System.Collections.Generic;
using System.Globalization;

namespace JalriNor.Global.Dhud
{
	/// <summary>
	/// One item of the debug menu, under its path ("Chest/Add stars"). A button runs its action on
	/// Press; an editor shows its value and takes a new one through SetValue; a read-out only shows.
	/// </summary>
	public class ZDhudMenuItem
	{
		public enum Kind
		{
			Button,
			EditInt,
			EditString,
			RadioGroup,
			TrackBool,
			TrackString
		}

		private readonly Action<object> _press;
		private readonly Func<object, string> _read;
		private readonly Action<object, string> _write;

		public ZDhudMenuItem(Kind kind, string path, object context, Action<object> press, Func<object, string> read, Action<object, string> write, IList<string> options = null)
		{
			this.kind = kind;
			this.path = path;
			this.context = context;
			this.options = options;
			_press = press;
			_read = read;
			_write = write;
		}

		public Kind kind { get; private set; }

		public string path { get; private set; }

		public object context { get; private set; }

		/// <summary>
		/// The choices of a radio group.
		/// </summary>
		public IList<string> options { get; private set; }

		/// <summary>
		/// What the item shows now; null for a button.
		/// </summary>
		public string value
		{
			get { return _read == null ? null : _read(context); }
		}

		public void Press()
		{
			if (_press == null)
			{
				throw new InvalidOperationException(path + " is not a button");
			}

			_press(context);
		}

		public void SetValue(string value)
		{
			if (_write == null)
			{
				throw new InvalidOperationException(path + " takes no value");
			}

			_write(context, value);
		}

		internal static int ParseInt(string value)
		{
			return int.Parse(value, NumberStyles.Integer, CultureInfo.InvariantCulture);
		}
	}
}
