/*
 * Serializable container of all league settings; a new instance starts with an empty list ready.
 */
using System;
using System.Collections.Generic;

namespace FenriNo.AppLogic.League.Common.Settings
{
	[Serializable]
	public class ZLeaguesHolderSettings
	{
		public List<ZLeagueSettings> leagueSettingsList;
		
		public ZLeaguesHolderSettings()
		{
			leagueSettingsList = new List<ZLeagueSettings>();
		}
	}
}
