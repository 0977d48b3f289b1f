/*
 * Event with two slot and orb-value pairs, one for the from side and one for the to side.
 * DoCloneMembers copies all four fields into a target of the same type and skips other types.
 */
using System;
using FenriNo.AppLogic.Profile.Common;

namespace FenriNo.AppLogic.Ritual.Common.Profile
{
    [System.Serializable]
    public class ZProfileEventOrbsSwapped : ZProfileEvent
    {
        /// <summary>
        /// These fields are named as indexes, while the swap command names its fields as slot ids;
        /// the code does not convert between the two.
        /// </summary>
        public int fromSlotIndex;

        public int fromOrbValue;

        public int toSlotIndex;

        public int toOrbValue;

        protected override void DoCloneMembers(ZProfileEvent toObject)
        {
            ZProfileEventOrbsSwapped subObject = toObject as ZProfileEventOrbsSwapped;
            if (subObject != null)
            {
                subObject.fromSlotIndex = this.fromSlotIndex;
                subObject.fromOrbValue = this.fromOrbValue;
                subObject.toSlotIndex = this.toSlotIndex;
                subObject.toOrbValue = this.toOrbValue;
            }
        }
    }
}
