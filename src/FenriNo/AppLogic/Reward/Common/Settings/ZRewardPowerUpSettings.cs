/*
 * Power-up reward: the type parsed from the reward string, written back lowercased, plus a count.
 */
namespace FenriNo.AppLogic.Reward.Common.Settings
{
    using System;
    using FenriNo.Common.Settings.Gameplay.PowerUp;

    /// <summary>
    /// Reward powerup settings
    /// </summary>
    [Serializable]
    public class ZRewardPowerUpSettings : ZRewardBaseSettings
    {
        public ZGpPowerUpType type;
        public int count;
    }
}
