/*
 * Event carrying a slot id and an interruption time. DoCloneMembers copies both fields into a
 * target of the same type and skips targets of other types.
 */
using System;
using FenriNo.AppLogic.Profile.Common;

namespace FenriNo.AppLogic.Ritual.Common.Profile
{
    [System.Serializable]
    public class ZProfileEventRitualInterrupted : ZProfileEvent
    {
        public int stoleSlotId;

        public DateTime interruptedTime;

        protected override void DoCloneMembers(ZProfileEvent toObject)
        {
            ZProfileEventRitualInterrupted subObject = toObject as ZProfileEventRitualInterrupted;
            if (subObject != null)
            {
                subObject.stoleSlotId = this.stoleSlotId;
                subObject.interruptedTime = this.interruptedTime;
            }
        }
    }
}
