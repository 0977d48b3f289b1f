/*
 * Command naming a slot together with a time. DoCloneMembers copies both fields into a target of
 * the same type and skips targets of any other type.
 */
using System;
using FenriNo.AppLogic.Profile.Common;

namespace FenriNo.AppLogic.Ritual.Common.Profile
{
    [System.Serializable]
    public class ZProfileCmdRitualOrbSteal : ZProfileCmd
    {
        public int slotId;
        
        public DateTime time;

        protected override void DoCloneMembers(ZProfileCmd toObject)
        {
            ZProfileCmdRitualOrbSteal subObject = toObject as ZProfileCmdRitualOrbSteal;
            if (subObject != null)
            {
                subObject.slotId = this.slotId;
                subObject.time = this.time;
            }
        }
    }
}
