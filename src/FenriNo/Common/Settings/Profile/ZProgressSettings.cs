/*
 * Defines the per-level data (level number, xp, keys and gems), which ZProgressSettings keeps as
 * an ordered list, along with the key string that identifies that settings object.
 */
using System;
using System.Collections.Generic;

namespace FenriNo.Common.Settings.Profile
{
	[System.Serializable()]
	public class ZLevelSettings
	{
		public int value;

		public int xp;

		public int keys;

		public int gems;
	}

	[System.Serializable()]
	public class ZProgressSettings
	{
		public List<ZLevelSettings> levels;

		public ZProgressSettings()
		{
			// The list starts empty rather than null, so parsers can add entries to it directly.
			this.levels = new List<ZLevelSettings>();
		}
	}// ZProgressSettings

	[FenriNo.AppLogic.Settings.Common.ZAttSettingsKeyClassAttribute()]
	public static class ZSettingsKey
	{
		// Keys
		[FenriNo.AppLogic.Settings.Common.ZAttSettingsKeyMethodAttribute(typeof(ZProgressSettings))]
		public static string GetKeyForProgress(object[] args = null)
		{
			return "level_progress";
		}
	}
}// namespace FenriNo.Common.Settings.Profile
