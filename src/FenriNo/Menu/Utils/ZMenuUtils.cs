using System;
using System.Globalization;
using System.Reflection;

namespace FenriNo.Menu.Utils
{
	/// <summary>
	/// How numbers, times, probabilities and rewards are written on the UI.
	/// </summary>
	public static class ZMenuUtils
	{
		/// <summary>
		/// An amount with its thousands grouped: 12500 gives "12,500".
		/// </summary>
		public static string GetString(this int value)
		{
			return GetString((long)value);
		}

		public static string GetString(this long value)
		{
			return value.ToString("#,0", CultureInfo.InvariantCulture);
		}

		/// <summary>
		/// A time as a clock: "01:05:09", or "01:05" without seconds. With daysFromHours above zero,
		/// a time of at least that many hours shows its days: "2d 03:00".
		/// </summary>
		public static string GetString(this TimeSpan time, int daysFromHours = 0, bool withSeconds = true)
		{
			if (time < TimeSpan.Zero)
			{
				time = TimeSpan.Zero;
			}

			if (daysFromHours > 0 && time.TotalHours >= daysFromHours)
			{
				return string.Format(CultureInfo.InvariantCulture, "{0}d {1:00}:{2:00}", time.Days, time.Hours, time.Minutes);
			}

			int hours = (int)time.TotalHours;
			return withSeconds
				? string.Format(CultureInfo.InvariantCulture, "{0:00}:{1:00}:{2:00}", hours, time.Minutes, time.Seconds)
				: string.Format(CultureInfo.InvariantCulture, "{0:00}:{1:00}", hours, time.Minutes);
		}

		/// <summary>
		/// A time in words of its two largest units: "1h 20m", "5m 10s", "45s". With daysFromHours
		/// above zero, a time of at least that many hours is given in days and hours: "2d 3h".
		/// </summary>
		public static string GetFormatedString(this TimeSpan time, int daysFromHours = 0)
		{
			if (time < TimeSpan.Zero)
			{
				time = TimeSpan.Zero;
			}

			if (daysFromHours > 0 && time.TotalHours >= daysFromHours)
			{
				return JoinUnits(time.Days, "d", time.Hours, "h");
			}

			int hours = (int)time.TotalHours;
			if (hours > 0)
			{
				return JoinUnits(hours, "h", time.Minutes, "m");
			}

			if (time.Minutes > 0)
			{
				return JoinUnits(time.Minutes, "m", time.Seconds, "s");
			}

			return time.Seconds + "s";
		}

		/// <summary>
		/// A probability from 0 to 1 as a percent: 0.125 gives "12.5%".
		/// </summary>
		public static string GetProbabilityString(this float probability)
		{
			return (probability * 100f).ToString("0.#", CultureInfo.InvariantCulture) + "%";
		}

		/// <summary>
		/// The amount of a reward: a counted reward (chests, maps) as "x 2", an amount (gold,
		/// gems, xp) as GetString writes it.
		/// </summary>
		public static string ConvertRewardString(object reward)
		{
			object count = ReadMember(reward, "count");
			if (count != null)
			{
				return string.Format("x {0}", count);
			}

			object value = ReadMember(reward, "value");
			if (value is int || value is long)
			{
				return GetString(Convert.ToInt64(value));
			}

			return value != null ? value.ToString() : string.Empty;
		}

		private static string JoinUnits(int major, string majorUnit, int minor, string minorUnit)
		{
			return minor > 0 ? string.Format("{0}{1} {2}{3}", major, majorUnit, minor, minorUnit) : major + majorUnit;
		}

		private static object ReadMember(object target, string name)
		{
			if (target == null)
			{
				return null;
			}

			const BindingFlags flags = BindingFlags.Public | BindingFlags.Instance;
			FieldInfo field = target.GetType().GetField(name, flags);
			if (field != null)
			{
				return field.GetValue(target);
			}

			PropertyInfo property = target.GetType().GetProperty(name, flags);
			return property != null ? property.GetValue(target, null) : null;
		}
	}
}
