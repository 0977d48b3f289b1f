/*
 * Maps a bot's level advantage over a room to the fraction cut from its hit chances; advantage 0
 * starts at 0.
 */
using System;
using System.Collections.Generic;

namespace FenriNo.AppLogic.Bot.Opponent.Common.Settings
{
    [Serializable]
    public class ZBotOpponentSkillSettings
    {
        public Dictionary<int, float> levels;

        public ZBotOpponentSkillSettings()
        {
            levels = new Dictionary<int, float>();
            levels[0] = 0;
        }
    }
}
