/*
 * Event recording a slot together with its previous and new orb values. DoCloneMembers copies all
 * three fields into a target of the same type.
 */
using System;

using FenriNo.AppLogic.Profile.Common;

namespace FenriNo.AppLogic.Ritual.Common.Profile
{
    [System.Serializable]
    public class ZProfileEventOrbSet : ZProfileEvent
    {
        public int slotId;

        /// <summary>
        /// Holds the value that was in the slot before the change, while orbValue holds the value
        /// after it.
        /// </summary>
        public int oldOrbValue;

        public int orbValue;

        protected override void DoCloneMembers(ZProfileEvent toObject)
        {
            ZProfileEventOrbSet subObject = toObject as ZProfileEventOrbSet;
            if (subObject != null)
            {
                subObject.slotId = this.slotId;
                subObject.oldOrbValue = this.oldOrbValue;
                subObject.orbValue = this.orbValue;
            }
        }
    }
}
