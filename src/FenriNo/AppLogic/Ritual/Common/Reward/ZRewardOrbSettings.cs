/*
 * Orb reward settings registered under the reward name "orb", holding a value and a booster.
 */
using System;

using FenriNo.AppLogic.Reward.Common.Settings;

namespace FenriNo.AppLogic.Ritual.Common.Reward
{
    //  "rewards": [
    //    "orb-1500-1500",
    //    "gems-1000"
    //  ]
    [System.Serializable]
    [ZAttRewardName("orb")]
    public class ZRewardOrbSettings : ZRewardBaseSettings
    {
        public int value;
        public int booster;
        /// <summary>
        /// Returns a new settings object with both ints copied.
        /// </summary>
        public override object Clone()
        {
            ZRewardOrbSettings s = new ZRewardOrbSettings();

            s.value = this.value;
            s.booster = this.booster;

            return s;
        }
    }
}
