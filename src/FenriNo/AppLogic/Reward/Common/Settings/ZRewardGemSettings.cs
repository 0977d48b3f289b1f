namespace FenriNo.AppLogic.Reward.Common.Settings
{
    using System;

    /// <summary>
    /// Reward gem settings
    /// </summary>
    [Serializable]
    public class ZRewardGemSettings : ZRewardBaseSettings
    {
        /// <summary>
        /// Gem amount rolled from the configured range.
        /// </summary>
        public int value;
    }
}
