/*
 * Event carrying the new and old location ids of an unlock; cloning copies both strings into a
 * target of the same type, mapping a null or empty id to string.Empty, so the copy never holds
 * null ids.
 */
namespace FenriNo.AppLogic.Pve.Common.Profile
{
    using System;
    using FenriNo.AppLogic.Profile.Common;

    [Serializable]
    public class ZProfileEventPveLocationUnlocked : ZProfileEvent
    {
        public string newLocationId;
        public string oldLocationId;

        protected override void DoCloneMembers(ZProfileEvent toObject)
        {
            var toObj = toObject as ZProfileEventPveLocationUnlocked;
            if (toObj != null)
            {
                toObj.newLocationId = (string.IsNullOrEmpty(newLocationId)) ? string.Empty : string.Copy(newLocationId);
                toObj.oldLocationId = (string.IsNullOrEmpty(oldLocationId)) ? string.Empty : string.Copy(oldLocationId);
            }
        }
    }
}
