/*
 * An xp change event that extends the consumables-changed event with a currentLevel value. Cloning
 * runs the base copy first and then sets currentLevel.
 */
using System;

using FenriNo.AppLogic.Consumables.Common.Profile;
using FenriNo.AppLogic.Profile.Common;

namespace FenriNo.Profile.Events
{
    [System.Serializable()]
    public class ZProfileEventXpChanged : ZProfileEventConsumablesChanged
    {
        public int currentLevel;

        protected override void DoCloneMembers(ZProfileEvent toObject)
        {
            base.DoCloneMembers(toObject);
            var progressEvent = toObject as ZProfileEventXpChanged;
            // currentLevel is set only when the target is this event type.
            if (progressEvent != null) {
                progressEvent.currentLevel = this.currentLevel;
            }
        }
    }// ZProfileEventXpChanged
}// namespace FenriNo.Profile.Events
