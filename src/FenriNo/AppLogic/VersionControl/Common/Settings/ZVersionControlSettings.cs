/*
 * Holds the list of playable app versions and the key under which those settings are registered.
 */
using System.Collections.Generic;
using FenriNo.AppLogic.Settings.Common;

namespace FenriNo.AppLogic.VersionControl.Common.Settings {
	[ZAttSettingsKeyClass]
	public static class ZSettingsKey {
		[ZAttSettingsKeyMethod(typeof(ZVersionControlSettings))]
		public static string GetKeyForVersionControl(object[] args = null) {
			// Same string as the JSON section name handled by the convertor.
			return "version_control";
		}
	}

	[System.Serializable]
	public class ZVersionControlSettings
	{
		public List<string> playableVersions;
		
		public ZVersionControlSettings() {
			// Starts empty so the parser can add to it directly.
			playableVersions = new List<string>();
		}
	}
	
}
