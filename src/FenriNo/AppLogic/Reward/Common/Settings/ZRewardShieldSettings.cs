namespace FenriNo.AppLogic.Reward.Common.Settings
{
    using System;

    /// <summary>
    /// Reward shield settings
    /// </summary>
    [Serializable]
    public class ZRewardShieldSettings : ZRewardBaseSettings
    {
        /// <summary>
        /// Shield duration. The code stores whole minutes.
        /// </summary>
        public TimeSpan value;
    }
}
