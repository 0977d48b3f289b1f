using FenriNo.AppLogic.Profile.Common;
using JalriNor;
using JalriNor.Global;
using JalriNor.Skeleton;

namespace FenriNo.Profile
{
    /// <summary>
    /// Holds the client's copy of the logged-in player's profile. Set announces it with the
    /// "profile_set" object event, which the client managers wait for.
    /// </summary>
    public class ZProfileManager : ZNewGlob<ZProfileManager>
    {
        /// <summary>
        /// The current profile, or null before the first login.
        /// </summary>
        public ZProfileData profile { get; private set; }

        public ZProfileData profileData { get { return profile; } }

        public ZProfileData currentProfile { get { return profile; } }

        public bool isInited { get { return profile != null; } }

        public void Set(ZProfileData profileData)
        {
            profile = profileData;
            ZObjectExtEvent.SendEvent(this, "profile_set");
        }
    }
}
