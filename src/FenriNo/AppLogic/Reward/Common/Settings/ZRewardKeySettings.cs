namespace FenriNo.AppLogic.Reward.Common.Settings
{
    using System;

    /// <summary>
    /// Reward key settings
    /// </summary>
    [Serializable]
    public class ZRewardKeySettings : ZRewardBaseSettings
    {
        /// <summary>
        /// Key count rolled from the configured range.
        /// </summary>
        public int count;
    }
}
