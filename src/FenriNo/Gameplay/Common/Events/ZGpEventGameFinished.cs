/*
 * An event reporting the end of a game: mode settings, a success flag, a reward list and an orb
 * probability. Its Clone copies the nested settings and each reward.
 */
using FenriNo.AppLogic.Reward.Common.Settings;
using FenriNo.Gameplay.Common.Events.Hero;
using FenriNo.Skeleton.Events;
using FenriNo.Settings.Gameplay;
using System.Collections.Generic;
using System;

namespace FenriNo.Gameplay.Common.Events
{
    [Serializable]
    public class ZGpEventGameFinished : ZIEvent
    {
        //Input data
        public ZGameplayModeSettings gameplayModeSettings;
        public bool isSuccessful;
        public List<ZRewardBaseSettings> rewards;
        public float orbProbability;

        public ZGpEventGameFinished()
        {
            // Starting with an empty list lets Clone add to clone.rewards right after
            // construction.
            rewards = new List<ZRewardBaseSettings>();
        }

        public object Clone()
        {
            var clone = new ZGpEventGameFinished
            {
                isSuccessful = this.isSuccessful,
                orbProbability = this.orbProbability,
                gameplayModeSettings = this.gameplayModeSettings != null ? this.gameplayModeSettings.Clone() as ZGameplayModeSettings : null
            };
            // Requires rewards and each of its entries to be non-null, since neither is checked
            // here.
            foreach (var reward in rewards)
            {
                clone.rewards.Add(reward.Clone() as ZRewardBaseSettings);
            }

            return clone;
        }
    }
}
