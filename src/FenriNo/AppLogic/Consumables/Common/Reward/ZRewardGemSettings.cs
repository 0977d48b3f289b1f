/*
 * Serializable gem reward registered under the name "gem", holding an amount. Clone returns a new
 * instance with the same value.
 */
using System;
using FenriNo.AppLogic.Reward.Common.Settings;

namespace FenriNo.AppLogic.Consumables.Common.Reward
{
    [Serializable]
    [ZAttRewardName("gem")]
    public class ZRewardGemSettings : ZRewardBaseSettings
    {
        public int value;

        public override object Clone()
        {
            ZRewardGemSettings copy = new ZRewardGemSettings();
            copy.value = value;
            return copy;
        }
    }
}
