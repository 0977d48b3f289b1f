/*
 * Rarity table settings, with one entry per map rarity. Each entry holds a durability range,
 * unsealing prices and durations, an ad-based time reduction and its limit, and sell rewards. The
 * table starts empty and the parser appends entries in source order.
 */
using System;
using System.Collections.Generic;
using FenriNo.Settings.Core;

namespace FenriNo.AppLogic.Defence.Common.Settings
{
    [Serializable]
    public class ZDefenceMapRaritySettings
    {
        public int value;
        public string name;
        public ZRange<int> durabilityRange;
        public int priceToStartUnsealing;
        public TimeSpan unsealingDuration;
        public int priceToCompleteUnsealing;
        public TimeSpan unsealingDurationReduceValueByAds;
        public int watchAdLimit;
        public int goldBySell;
        public int gemsBySell;
    }

    [Serializable]
    public class ZDefenceMapRarityTableSettings
    {
        public List<ZDefenceMapRaritySettings> rarities;

        public ZDefenceMapRarityTableSettings()
        {
            rarities = new List<ZDefenceMapRaritySettings>();
        }
    }
}
