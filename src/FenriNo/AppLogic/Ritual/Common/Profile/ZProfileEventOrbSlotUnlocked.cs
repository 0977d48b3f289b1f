/*
 * Event carrying one slot id. DoCloneMembers copies that id into a target of the same event type
 * and does nothing for any other type.
 */
using System;

using FenriNo.AppLogic.Profile.Common;

namespace FenriNo.AppLogic.Ritual.Common.Profile
{
    [System.Serializable]
    public class ZProfileEventOrbSlotUnlocked : ZProfileEvent
    {
        public int slotId;

        protected override void DoCloneMembers(ZProfileEvent toObject)
        {
            ZProfileEventOrbSlotUnlocked subObject = toObject as ZProfileEventOrbSlotUnlocked;
            if (subObject != null)
            {
                subObject.slotId = this.slotId;
            }
        }
    }
}
