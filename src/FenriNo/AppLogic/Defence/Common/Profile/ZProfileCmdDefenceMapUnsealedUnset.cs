/*
 * Profile command that carries both a slot index and an unsealed map. Cloning copies the index and
 * deep-copies the map through its Clone, leaving a null map null.
 */
using System;
using FenriNo.AppLogic.Defence.Common.Settings;
using FenriNo.AppLogic.Profile.Common;

namespace FenriNo.AppLogic.Defence.Common.Profile
{
    [Serializable]
    public class ZProfileCmdDefenceMapUnsealedUnset : ZProfileCmd
    {
        public int slotIndex;
        public ZDefenceMapUnsealedSettings unsealedMap;

        protected override void DoCloneMembers(ZProfileCmd toObject)
        {
            var to = toObject as ZProfileCmdDefenceMapUnsealedUnset;
            if (to != null)
            {
                to.slotIndex = this.slotIndex;
                to.unsealedMap = this.unsealedMap != null ? this.unsealedMap.Clone() as ZDefenceMapUnsealedSettings : null;
            }
        }
    }
}
