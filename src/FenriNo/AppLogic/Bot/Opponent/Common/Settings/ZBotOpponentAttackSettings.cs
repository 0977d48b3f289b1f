/*
 * Serializable tuning row for bot attacks: user level, period, probability and limit.
 */
using System;

namespace FenriNo.AppLogic.Bot.Opponent.Common.Settings
{
    [Serializable]
    public class ZBotOpponentAttackSettings
    {
        public int userLevel;
        public TimeSpan period;
        public float probability;
        public int maxLimit;
    }
}
