/*
 * Turns the "version_control" JSON settings section into a ZVersionControlSettings object. The
 * parseMethods table maps that section name to ParseVersionControlSettings, which copies the
 * playable version strings into the settings and returns them paired with the version control key.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json.Linq;
using FenriNo.AppLogic.Settings.Common;
using FenriNo.AppLogic.VersionControl.Common.Settings;

namespace FenriNo.AppLogic.VersionControl.Common.Settings.Ext {

	public class ZVersionControlSettingsConvertor : ZJsonBaseSettingsConvertor
	{
		#region protected properties

		protected override Dictionary<string, Func<JObject, ZJsonBaseSettingsConvertor.SettingsInfo>> parseMethods {
			get {
				// A new dictionary is built on each read of the property.
				return new Dictionary<string, Func<JObject, ZJsonBaseSettingsConvertor.SettingsInfo>>() {
					{ "version_control", ParseVersionControlSettings},
				};
			}
		}

		#endregion

        #region private methods

        private ZJsonBaseSettingsConvertor.SettingsInfo ParseVersionControlSettings(JObject section) {
			var versionControlSettings = new ZVersionControlSettings();

			// Expects a "playable_versions" array of strings; entries are added in their JSON
			// order, and duplicates are kept.
			foreach (var item in section.Value<JArray>("playable_versions")) {
				// For example, ["1.2.0","1.2.1"] yields a list of two entries.
				var playableVersion = item.ToObject<string>();
				versionControlSettings.playableVersions.Add(playableVersion);
			}

			return new ZJsonBaseSettingsConvertor.SettingsInfo()
			{
				key = ZSettingsKey.GetKeyForVersionControl(),
				settings = versionControlSettings
			};
		}
        #endregion
    }
}
