/*
 * Returns the fixed key "leagues" for ZLeaguesHolderSettings, the same text as the convertor's
 * section name; args are ignored.
 */
using System;
using FenriNo.AppLogic.Settings.Common;

namespace FenriNo.AppLogic.League.Common.Settings {
	[ZAttSettingsKeyClass]
	public static class ZSettingsKey {
		[ZAttSettingsKeyMethod(typeof(ZLeaguesHolderSettings))]
		public static string GetKeyForLeaguesHolderSettings(System.Object[] args = null) {
			return "leagues";
		}
	}
}
