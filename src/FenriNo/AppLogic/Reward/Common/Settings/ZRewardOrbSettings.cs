namespace FenriNo.AppLogic.Reward.Common.Settings
{
    using System;

    /// <summary>
    /// Reward orb settings
    /// </summary>
    [Serializable]
    public class ZRewardOrbSettings : ZRewardBaseSettings
    {
        /// <summary>
        /// Orb value rolled from the configured range.
        /// </summary>
        public int value;
    }
}
