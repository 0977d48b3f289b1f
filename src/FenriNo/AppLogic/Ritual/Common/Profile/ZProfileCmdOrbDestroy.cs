/*
 * Command that names a slot and an orb value. DoCloneMembers copies both fields into the target
 * only when the target is also a ZProfileCmdOrbDestroy.
 */
using System;
using FenriNo.AppLogic.Profile.Common;

namespace FenriNo.AppLogic.Ritual.Common.Profile
{
    [System.Serializable]
    public class ZProfileCmdOrbDestroy : ZProfileCmd
    {
        public int slotId;

        public int orbValue;

        protected override void DoCloneMembers(ZProfileCmd toObject)
        {
            // The as-cast yields null for any other command type, so the copy is skipped without
            // an error.
            ZProfileCmdOrbDestroy subObject = toObject as ZProfileCmdOrbDestroy;
            if (subObject != null)
            {
                subObject.slotId = this.slotId;                
                subObject.orbValue = this.orbValue;
            }
        }
    }
}
