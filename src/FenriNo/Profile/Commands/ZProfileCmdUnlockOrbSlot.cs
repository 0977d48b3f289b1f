/*
 * Command naming the slot to unlock. DoCloneMembers copies the slot id into a target of the same
 * type and skips targets of other types.
 */
using System;

using FenriNo.AppLogic.Profile.Common;

namespace FenriNo.Profile.Commands
{
    [System.Serializable]
    public class ZProfileCmdUnlockOrbSlot : ZProfileCmd
    {
        public int slotId;

        protected override void DoCloneMembers(ZProfileCmd toObject)
        {
            ZProfileCmdUnlockOrbSlot cmdUnlockOrbSlot = toObject as ZProfileCmdUnlockOrbSlot;
            if (cmdUnlockOrbSlot != null)
            {
                cmdUnlockOrbSlot.slotId = this.slotId;
            }
        }
    }
}
