namespace FenriNo.AppLogic.Reward.Common.Settings
{
    using System;

    /// <summary>
    /// Reward base settings
    /// </summary>
    [Serializable]
    public abstract class ZRewardBaseSettings
    {
        /// <summary>
        /// Root of all reward kinds. Serializers dispatch on the concrete subtype.
        /// </summary>
        protected ZRewardBaseSettings()
        {

        }
    }
}
