/*
 * Serializable table of level rows keyed by bot level; ZBotOpponent indexes it by its own level,
 * so each level a bot is created with needs a row.
 */
using System;
using System.Collections.Generic;

namespace FenriNo.AppLogic.Bot.Opponent.Common.Settings
{
    [Serializable]
    public class ZBotOpponentLevelsTableSettings
    {
        public Dictionary<int, ZBotOpponentLevelSettings> items;

        public ZBotOpponentLevelsTableSettings()
        {
            items = new Dictionary<int, ZBotOpponentLevelSettings>();
        }
    }
}
