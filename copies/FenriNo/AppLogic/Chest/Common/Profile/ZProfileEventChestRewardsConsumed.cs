/*
 * Serializable profile event recording the slot, the chest type and the reward settings consumed
 * when a chest's rewards were taken.
 */
using System;
using FenriNo.AppLogic.Reward.Common.Settings;
using FenriNo.AppLogic.Profile.Common;

namespace FenriNo.AppLogic.Chest.Common.Profile
{
    [Serializable]
    public class ZProfileEventChestRewardsConsumed : ZProfileEvent
    {
        public int slotIndex;
        public string chestType;
        public ZRewardBaseSettings[] consumedRewards;
    }
}
