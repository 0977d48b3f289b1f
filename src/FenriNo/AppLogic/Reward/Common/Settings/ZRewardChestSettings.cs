/*
 * Chest reward: a type string, lowercased when written back, and a count.
 */
namespace FenriNo.AppLogic.Reward.Common.Settings
{
    using System;

    /// <summary>
    /// Reward chest settings
    /// </summary>
    [Serializable]
    public class ZRewardChestSettings : ZRewardBaseSettings
    {
        public string type;
        public int count;
    }
}
