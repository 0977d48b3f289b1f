/*
 * Defence map reward: a sealed map with a generated id and parsed rarity, plus a count.
 */
namespace FenriNo.AppLogic.Reward.Common.Settings
{
    using System;
    using AppLogic.Defence.Common.Settings;

    /// <summary>
    /// Reward defence map settings
    /// </summary>
    [Serializable]
    public class ZRewardDefenceMapSettings : ZRewardBaseSettings
    {
        public ZDefenceMapSealedSettings map;
        public int count;
    }
}
