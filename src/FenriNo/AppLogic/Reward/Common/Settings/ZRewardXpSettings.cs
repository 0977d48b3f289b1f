namespace FenriNo.AppLogic.Reward.Common.Settings
{
    using System;

    /// <summary>
    /// Reward xp settings
    /// </summary>
    [Serializable]
    public class ZRewardXpSettings : ZRewardBaseSettings
    {
        /// <summary>
        /// Xp amount rolled from the configured range.
        /// </summary>
        public int value;
    }
}
