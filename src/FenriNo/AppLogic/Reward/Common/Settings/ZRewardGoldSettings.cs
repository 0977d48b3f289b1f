namespace FenriNo.AppLogic.Reward.Common.Settings
{
    using System;

    /// <summary>
    /// Reward gold settings
    /// </summary>
    [Serializable]
    public class ZRewardGoldSettings : ZRewardBaseSettings
    {
        /// <summary>
        /// Gold amount rolled from the configured range.
        /// </summary>
        public int value;
    }
}
