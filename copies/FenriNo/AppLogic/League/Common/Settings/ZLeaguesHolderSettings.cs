/*
 * Serializable container for the parsed league settings entries; the constructor starts the list
 * empty so a parser can append to it at once.
 */
using System;
using System.Collections.Generic;

namespace FenriNo.AppLogic.League.Common.Settings {
	[Serializable]
	public class ZLeaguesHolderSettings {
		public List<ZLeagueSettings> leagueSettingsList;

		public ZLeaguesHolderSettings() {
			leagueSettingsList = new List<ZLeagueSettings>();
		}
	}
}
