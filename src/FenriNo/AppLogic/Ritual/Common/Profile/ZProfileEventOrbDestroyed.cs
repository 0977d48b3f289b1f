/*
 * Event carrying a slot id and an orb value. DoCloneMembers copies both fields into a target of
 * the same event type and skips targets of other types.
 */
using System;

using FenriNo.AppLogic.Profile.Common;

namespace FenriNo.AppLogic.Ritual.Common.Profile
{
    [System.Serializable]
    public class ZProfileEventOrbDestroyed : ZProfileEvent
    {
        public int slotId;

        public int orbValue;

        protected override void DoCloneMembers(ZProfileEvent toObject)
        {
            ZProfileEventOrbDestroyed subObject = toObject as ZProfileEventOrbDestroyed;
            if (subObject != null)
            {
                subObject.slotId = this.slotId;
                subObject.orbValue = this.orbValue;
            }
        }
    }
}
