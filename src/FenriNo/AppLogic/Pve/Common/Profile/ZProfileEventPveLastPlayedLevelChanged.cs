/*
 * Event carrying the old and new last played level numbers; cloning copies both into a target of
 * the same type, so the copy reports the same change.
 */
namespace FenriNo.AppLogic.Pve.Common.Profile
{
    using System;
    using FenriNo.AppLogic.Profile.Common;

	[Serializable]
    public class ZProfileEventPveLastPlayedLevelChanged: ZProfileEvent
    {
        public int lastPlayedLevelOld;
        public int lastPlayedLevelNew;

        protected override void DoCloneMembers(ZProfileEvent toObject)
        {
            var toObj = toObject as ZProfileEventPveLastPlayedLevelChanged;
            if (toObj != null)
            {
                toObj.lastPlayedLevelNew = lastPlayedLevelNew;
                toObj.lastPlayedLevelOld = lastPlayedLevelOld;
            }
        }
    }
}
