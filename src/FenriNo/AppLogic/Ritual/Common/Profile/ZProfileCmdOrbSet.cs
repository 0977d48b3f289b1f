/*
 * Command pairing a slot id with a value. DoCloneMembers copies both fields into the target only
 * when the target has the same type, and leaves any other target untouched.
 */
using System;
using FenriNo.AppLogic.Profile.Common;

namespace FenriNo.AppLogic.Ritual.Common.Profile
{
    [System.Serializable]
    public class ZProfileCmdOrbSet : ZProfileCmd
    {
        public int slotId;
        
        public int value;

        protected override void DoCloneMembers(ZProfileCmd toObject)
        {
            ZProfileCmdOrbSet subObject = toObject as ZProfileCmdOrbSet;
            if (subObject != null)
            {
                subObject.slotId = this.slotId;
                subObject.value = this.value;
            }
        }
    }

}
