/*
 * Event reporting a completed ritual: a left, a right and a resulting orb value, a
 * forced-completion flag, the ritual number and a duration. DoCloneMembers copies every field into
 * a target of the same type.
 */
using System;
using FenriNo.AppLogic.Profile.Common;

namespace FenriNo.AppLogic.Ritual.Common.Profile
{
    [System.Serializable]
    public class ZProfileEventRitualCompleted : ZProfileEvent
    {
        public int leftOrbValue;

        public int rightOrbValue;

        public int orbValue;

        /// <summary>
        /// A plain bool; it is copied into the clone unchanged.
        /// </summary>
        public bool isForcedCompleted;

        public int ritualIndex;

        /// <summary>
        /// TimeSpan is a value type, so the clone gets an independent copy of the duration.
        /// </summary>
        public TimeSpan duration;

        protected override void DoCloneMembers(ZProfileEvent toObject)
        {
            ZProfileEventRitualCompleted subObject = toObject as ZProfileEventRitualCompleted;
            if (subObject != null)
            {
                subObject.leftOrbValue = this.leftOrbValue;
                subObject.rightOrbValue = this.rightOrbValue;
                subObject.orbValue = this.orbValue;
                subObject.isForcedCompleted = this.isForcedCompleted;
                subObject.ritualIndex = this.ritualIndex;
                subObject.duration = this.duration;
            }
        }
    }
}
