/*
 * Tells listeners that a login succeeded and carries the profile that logged in.
 */
namespace FenriNo.Profile.Events
{
    using System;
    using FenriNo.AppLogic.Profile.Common;

    /// <summary>
    /// The login succeeded; carries the logged-in profile.
    /// </summary>
    [Serializable]
    public class ZProfileEventLoginSuccessful : ZProfileEvent
    {
        public ZProfileData profileData;

        protected override void DoCloneMembers(ZProfileEvent toObject)
        {
            var evt = toObject as ZProfileEventLoginSuccessful;
            if (evt != null)
            {
                // The clone holds what profileData.Clone() returns instead of the original
                // reference; a null profile stays null, and so does a clone result that is not a
                // ZProfileData.
                evt.profileData = profileData != null ? profileData.Clone() as ZProfileData : null;
            }
        }
    }
}
