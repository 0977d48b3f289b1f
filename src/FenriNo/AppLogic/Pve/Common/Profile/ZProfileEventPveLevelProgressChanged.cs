/*
 * Event carrying a level number and its star count; cloning copies both integers into a target of
 * the same type and leaves other targets untouched.
 */
namespace FenriNo.AppLogic.Pve.Common.Profile
{
    using System;
    using FenriNo.AppLogic.Profile.Common;

    [Serializable]
    public class ZProfileEventPveLevelProgressChanged: ZProfileEvent
    {
        public int levelNo;
        public int starsCount;

        protected override void DoCloneMembers(ZProfileEvent toObject)
        {
            var toObj = toObject as ZProfileEventPveLevelProgressChanged;
            if (toObj != null)
            {
                toObj.levelNo = levelNo;
                toObj.starsCount = starsCount;
            }
        }
    }
}
