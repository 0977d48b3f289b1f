/*
 * Map reward settings tagged with the reward name "defence_map" and holding a rarity and a count;
 * Clone returns a new instance with both values copied.
 */
using System;
using FenriNo.AppLogic.Reward.Common.Settings;

namespace FenriNo.AppLogic.Defence.Common.Reward
{
    [Serializable]
    [ZAttRewardName("defence_map")]
    public class ZRewardDefenceMapSettings : ZRewardBaseSettings
    {
        public int rarity;
        public int count;

        public override object Clone()
        {
            return new ZRewardDefenceMapSettings()
            {
                rarity = this.rarity,
                count = this.count
            };
        }
    }
}
