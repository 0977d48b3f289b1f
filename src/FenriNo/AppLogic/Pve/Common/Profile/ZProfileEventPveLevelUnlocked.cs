/*
 * Event carrying an unlocked level number; the clone override copies it only into a target of the
 * same type.
 */
namespace FenriNo.AppLogic.Pve.Common.Profile
{
    using System;
    using FenriNo.AppLogic.Profile.Common;

    [Serializable]
    public class ZProfileEventPveLevelUnlocked: ZProfileEvent
    {
        public int unlockdeLevel;

        protected override void DoCloneMembers(ZProfileEvent toObject)
        {
            var toObj = toObject as ZProfileEventPveLevelUnlocked;
            if (toObj != null)
            {
                toObj.unlockdeLevel = unlockdeLevel;
            }
        }
    }
}
