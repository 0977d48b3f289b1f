/*
 * Profile command that pairs an inventory slot index with an unsealed map. Cloning copies the
 * index and deep-copies the map, whose own Clone also copies its room id; a null map stays null.
 */
using System;
using FenriNo.AppLogic.Defence.Common.Settings;
using FenriNo.AppLogic.Profile.Common;

namespace FenriNo.AppLogic.Defence.Common.Profile
{
    [Serializable]
    public class ZProfileCmdDefenceMapUnsealedSet : ZProfileCmd
    {
        public int slotIndex;
        public ZDefenceMapUnsealedSettings unsealedMap;

        protected override void DoCloneMembers(ZProfileCmd toObject)
        {
            var to = toObject as ZProfileCmdDefenceMapUnsealedSet;
            if (to != null)
            {
                to.slotIndex = this.slotIndex;
                to.unsealedMap = this.unsealedMap != null ? this.unsealedMap.Clone() as ZDefenceMapUnsealedSettings : null;
            }
        }
    }
}
