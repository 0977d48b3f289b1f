/*
 * Event carrying a slot id together with a new and an old value. DoCloneMembers copies all three
 * fields into a target of the same event type and does nothing for other types.
 */
using System;
using FenriNo.AppLogic.Profile.Common;

namespace FenriNo.AppLogic.Ritual.Common.Profile
{
    [System.Serializable]
    public class ZProfileEventOrbsSumChanged : ZProfileEvent
    {
        public int slotId;

        public int newValue;

        public int oldValue;

        protected override void DoCloneMembers(ZProfileEvent toObject)
        {
            ZProfileEventOrbsSumChanged subObject = toObject as ZProfileEventOrbsSumChanged;
            if (subObject != null)
            {
                subObject.slotId = this.slotId;
                subObject.newValue = this.newValue;
                subObject.oldValue = this.oldValue;
            }
        }
    }
}
