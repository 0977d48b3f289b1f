/*
 * An event reporting a level change from oldValue to newValue that also carries keys and gems
 * amounts. DoCloneMembers copies all four integers into another event of this type.
 */
using System;

using FenriNo.AppLogic.Profile.Common;

namespace FenriNo.Profile.Events
{
    [System.Serializable()]
    public class ZProfileEventLevelChanged : ZProfileEvent
    {
        public int oldValue;
        public int newValue;
        public int keys;
        public int gems;

        protected override void DoCloneMembers(ZProfileEvent toObject)
        {
            var profileDataEvent = toObject as ZProfileEventLevelChanged;
            // A target of any other event type is left untouched.
            if (profileDataEvent != null) {
                profileDataEvent.oldValue = this.oldValue;
                profileDataEvent.newValue = this.newValue;
                profileDataEvent.keys = this.keys;
                profileDataEvent.gems = this.gems;
            }
        }
    }// ZProfileEventLevelChanged
}// namespace FenriNo.Profile.Events
