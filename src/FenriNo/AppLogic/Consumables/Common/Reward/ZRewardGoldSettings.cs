/*
 * Serializable gold reward registered under the name "gold", holding an amount. Clone returns a
 * new instance with the same value.
 */
using System;
using FenriNo.AppLogic.Reward.Common.Settings;

namespace FenriNo.AppLogic.Consumables.Common.Reward
{
    [Serializable]
    [ZAttRewardName("gold")]
    public class ZRewardGoldSettings : ZRewardBaseSettings
    {
        public int value;

        public override object Clone()
        {
            ZRewardGoldSettings copy = new ZRewardGoldSettings();
            copy.value = value;
            return copy;
        }
    }
}
