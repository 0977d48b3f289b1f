/*
 * Serializable container for all per-league bot settings; the constructor gives a new instance an
 * empty list.
 */
using System;
using System.Collections.Generic;

namespace FenriNo.AppLogic.League.Common.Settings
{
	[Serializable]
	public class ZLeaguesBotHolderSettings
	{
		public List<ZLeagueBotSettings> leagueBotSettingsList;
		
		public ZLeaguesBotHolderSettings()
		{
			leagueBotSettingsList = new List<ZLeagueBotSettings>();
		}
	}
}
