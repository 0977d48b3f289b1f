/*
 * Command carrying a start time. DoCloneMembers copies the time into a target of the same type and
 * skips targets of any other type.
 */
using System;
using FenriNo.AppLogic.Profile.Common;

namespace FenriNo.AppLogic.Ritual.Common.Profile
{
    [System.Serializable]
    public class ZProfileCmdRitualMeltingStart : ZProfileCmd
    {
        public DateTime startTime;

        protected override void DoCloneMembers(ZProfileCmd toObject)
        {
            ZProfileCmdRitualMeltingStart subObject = toObject as ZProfileCmdRitualMeltingStart;
            if (subObject != null)
            {
                // DateTime is a value type, so the clone gets an independent copy of the start
                // time.
                subObject.startTime = this.startTime;
            }
        }
    }
}
