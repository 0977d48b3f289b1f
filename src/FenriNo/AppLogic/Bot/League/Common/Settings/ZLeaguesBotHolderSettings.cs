/*
 * Holds all per-league bot settings; the constructor creates an empty list so the parser can
 * append without a null check.
 */
using System;
using System.Collections.Generic;

namespace FenriNo.AppLogic.Bot.League.Common.Settings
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
