/*
 * Unsealed map settings that add a room id, a skin, and an initial and a current durability. The
 * DoCloneMembers hook copies these after the base class has copied id and rarity, and it clones
 * the room id so the copy does not share it.
 */
using System;
using FenriNo.Settings.Core;

namespace FenriNo.AppLogic.Defence.Common.Settings
{
    [Serializable]
    public class ZDefenceMapUnsealedSettings : ZDefenceMapBaseSettings
    {
        public ZGameplayId roomId;
        public int skin;
        public int initialDurability;
        public int currentDurability;

        protected override void DoCloneMembers(ZDefenceMapBaseSettings toObject)
        {
            ZDefenceMapUnsealedSettings toMap = toObject as ZDefenceMapUnsealedSettings;
            if (toMap != null)
            {
                toMap.skin = skin;
                toMap.initialDurability = initialDurability;
                toMap.currentDurability = currentDurability;
                toMap.roomId = roomId != null ? roomId.Clone() as ZGameplayId : null;
            }
        }
    }
}
