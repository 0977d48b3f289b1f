/*
 * Event recording a ritual state change: the old state, the new state and a reason string.
 * DoCloneMembers copies all three into a target of the same type.
 */
using System;
using FenriNo.AppLogic.Profile.Common;

namespace FenriNo.AppLogic.Ritual.Common.Profile
{
    [System.Serializable]
    public class ZProfileEventRitualStateChanged : ZProfileEvent
    {
        public ZProfileDataRitual.State oldState;

        public ZProfileDataRitual.State newState;

        public string reason;

        protected override void DoCloneMembers(ZProfileEvent toObject)
        {
            ZProfileEventRitualStateChanged subObject = toObject as ZProfileEventRitualStateChanged;
            if (subObject != null)
            {
                subObject.oldState = this.oldState;
                subObject.newState = this.newState;
                // A null reason becomes string.Empty, so the clone always holds a non-null string.
                subObject.reason = this.reason != null ? string.Copy(this.reason) : string.Empty;
            }
        }
    }
}
