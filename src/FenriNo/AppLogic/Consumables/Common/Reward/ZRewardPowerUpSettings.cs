/*
 * Serializable reward registered under the name "powerup", holding a power-up type and a count.
 * Clone returns a new instance with both copied.
 */
using System;
using FenriNo.AppLogic.Consumables.Common.Settings;
using FenriNo.AppLogic.Reward.Common.Settings;

namespace FenriNo.AppLogic.Consumables.Common.Reward
{
    [Serializable]
    [ZAttRewardName("powerup")]
    public class ZRewardPowerUpSettings : ZRewardBaseSettings
    {
        public ZGpPowerUpType type;
        public int count;

        public override object Clone()
        {
            ZRewardPowerUpSettings copy = new ZRewardPowerUpSettings();
            copy.type = type;
            copy.count = count;
            return copy;
        }
    }
}
