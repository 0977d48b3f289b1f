/*
 * Profile command that names one unsealed slot by index. Cloning copies only that index and does
 * nothing when the target is another type.
 */
using System;
using FenriNo.AppLogic.Profile.Common;

namespace FenriNo.AppLogic.Defence.Common.Profile
{
    [Serializable]
    public class ZProfileCmdDefenceMapUnsealedSlotUnlock : ZProfileCmd
    {
        public int slotIndex;

        protected override void DoCloneMembers(ZProfileCmd toObject)
        {
            var to = toObject as ZProfileCmdDefenceMapUnsealedSlotUnlock;
            if(to != null)
            {
                to.slotIndex = slotIndex;
            }
        }
    }
}
