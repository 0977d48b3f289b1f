/*
 * A serializable spin command that carries a mode type, a list of reward settings, a probability,
 * an optional expected result and an index, and clones itself field by field.
 */
using System;
using System.Collections.Generic;
using FenriNo.AppLogic.Reward.Common.Settings;
using FenriNo.Settings.Gameplay;
using FenriNo.Skeleton.Commands;

namespace FenriNo.Gameplay.Common.Commands
{
    [Serializable]
    public class ZGpCmdSpin : ZICommand, ICloneable
    {
        #region MEMBERS

        public ZGameplayModeType gameplayModeType;
        public List<ZRewardBaseSettings> rewards;
        public float probability;
        public bool? expectedResult;
        public int index;

        #endregion // MEMBERS

        #region ICloneable

        public ZGpCmdSpin()
        {
            // Starting with an empty list lets Clone add rewards straight into the new instance's
            // list.
            rewards = new List<ZRewardBaseSettings>();
        }

        public object Clone()
        {
            ZGpCmdSpin ret = new ZGpCmdSpin
            {
                gameplayModeType = this.gameplayModeType,
                probability = this.probability,
                expectedResult = this.expectedResult,
                index = this.index
            };

            // Each reward is cloned into the copy's list in the same order. rewards and each entry
            // in it must be non-null here, or the loop throws.
            foreach (ZRewardBaseSettings reward in this.rewards)
            {
                ret.rewards.Add(reward.Clone() as ZRewardBaseSettings);
            }

            return (ret);
        }

        #endregion // ICloneable
    }
}
