/*
 * Command naming a source slot and a destination slot. DoCloneMembers copies both ids into a
 * target of the same type and ignores targets of other types.
 */
using System;
using FenriNo.AppLogic.Profile.Common;

namespace FenriNo.AppLogic.Ritual.Common.Profile
{
    [System.Serializable]
    public class ZProfileCmdOrbsSwap : ZProfileCmd
    {
        public int fromSlotId;

        public int toSlotId;

        protected override void DoCloneMembers(ZProfileCmd toObject)
        {
            ZProfileCmdOrbsSwap subObject = toObject as ZProfileCmdOrbsSwap;
            if (subObject != null)
            {
                subObject.fromSlotId = this.fromSlotId;
                subObject.toSlotId = this.toSlotId;
            }
        }
    }
}
