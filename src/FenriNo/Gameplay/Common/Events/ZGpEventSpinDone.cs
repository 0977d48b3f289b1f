/*
 * An event carrying a mode type, a reward list, a float result and a success flag. Clone copies
 * the scalars and clones each reward into the copy's own list.
 */
using FenriNo.AppLogic.Reward.Common.Settings;
using FenriNo.Settings.Gameplay;
using System.Collections.Generic;
using System;
using FenriNo.Skeleton.Events;

namespace FenriNo.Gameplay.Common.Events
{
    [Serializable]
    public class ZGpEventSpinDone : ZIEvent
    {
        //Input data        
        public ZGameplayModeType gameplayModeType;
        public List<ZRewardBaseSettings> rewards;
        public float result;
        public bool isSuccessful;

        /// <summary>
        /// Clone relies on this empty list existing before it adds the rewards.
        /// </summary>
        public ZGpEventSpinDone()
        {
            rewards = new List<ZRewardBaseSettings>();
        }

        public object Clone()
        {
            var clone = new ZGpEventSpinDone
            {
                gameplayModeType = this.gameplayModeType,
                result = this.result,
                isSuccessful = this.isSuccessful
            };
            // rewards and its entries must be non-null, since none of them is checked.
            foreach (var reward in rewards)
            {
                clone.rewards.Add(reward.Clone() as ZRewardBaseSettings);
            }

            return clone;
        }
    }
}
