/*
 * Extension readers for the reward list of a finished-game event. Each returns the value of the
 * first reward of one settings type, or 0 when there is none.
 */
using FenriNo.AppLogic.Consumables.Common.Reward;
using FenriNo.AppLogic.Progress.Common.Reward;
using FenriNo.AppLogic.Ritual.Common.Reward;
using FenriNo.Gameplay.Common.Events;

namespace FenriNo.Gameplay.Common.Settings.Ext
{
    public static class ZGpEventGameFinishedExt
    {
        public static int GetGold(this ZGpEventGameFinished message)
        {
            int gold = 0;
            // Find returns the first match, and `is` also matches subclasses, so with gold rewards
            // of 50 then 20, GetGold returns 50. rewards must be non-null.
            var goldReward = message.rewards.Find(x => x is ZRewardGoldSettings) as ZRewardGoldSettings;
            if (goldReward != null)
            {
                gold = goldReward.value;
            }

            return gold;
        }

        public static int GetXp(this ZGpEventGameFinished message)
        {
            int xp = 0;
            var xpReward = message.rewards.Find(x => x is ZRewardXpSettings) as ZRewardXpSettings;
            if (xpReward != null)
            {
                xp = xpReward.value;
            }

            return xp;
        }

        public static int GetOrbValue(this ZGpEventGameFinished message)
        {
            int result = 0;
            // Uses the same first-match lookup as GetGold, for orb rewards.
            var orbReward = message.rewards.Find( x => x is ZRewardOrbSettings) as ZRewardOrbSettings;
            if (orbReward != null)
            {
                result = orbReward.value;
            }

            return result;
        }
    }
}
