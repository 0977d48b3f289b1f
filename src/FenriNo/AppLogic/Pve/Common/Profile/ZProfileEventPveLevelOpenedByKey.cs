/*
 * Event carrying the number of a level opened by a key; the clone override copies that number into
 * a target of the same type.
 */
namespace FenriNo.AppLogic.Pve.Common.Profile
{
    using System;
    using FenriNo.AppLogic.Profile.Common;

    [Serializable]
    public class ZProfileEventPveLevelOpenedByKey: ZProfileEvent
    {
        public int unlockedLevel;

        protected override void DoCloneMembers(ZProfileEvent toObject)
        {
            var toObj = toObject as ZProfileEventPveLevelOpenedByKey;
            if (toObj != null)
            {
                toObj.unlockedLevel = unlockedLevel;
            }
        }
    }
}
