/*
 * Event pairing a slot id with an orb value. DoCloneMembers copies both fields into a target of
 * the same type and skips targets of any other type.
 */
using System;
using FenriNo.AppLogic.Profile.Common;

namespace FenriNo.AppLogic.Ritual.Common.Profile
{
    [System.Serializable]
    public class ZProfileEventOrbSlotUpdated : ZProfileEvent
    {
        public int slotId;

        public int orbValue;

        protected override void DoCloneMembers(ZProfileEvent toObject)
        {
            ZProfileEventOrbSlotUpdated subObject = toObject as ZProfileEventOrbSlotUpdated;
            if (subObject != null)
            {
                subObject.slotId = this.slotId;
                subObject.orbValue = this.orbValue;
            }
        }
    }
}
