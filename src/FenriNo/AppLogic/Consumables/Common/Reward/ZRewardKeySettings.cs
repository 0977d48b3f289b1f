/*
 * Serializable key reward registered under the name "key", holding a count. Clone returns a new
 * instance with the same count.
 */
using System;
using FenriNo.AppLogic.Reward.Common.Settings;

namespace FenriNo.AppLogic.Consumables.Common.Reward
{
    [Serializable]
    [ZAttRewardName("key")]
    public class ZRewardKeySettings : ZRewardBaseSettings
    {
        public int count;

        public override object Clone()
        {
            ZRewardKeySettings copy = new ZRewardKeySettings();
            copy.count = count;
            return copy;
        }
    }
}
