using System;
using FenriNo.AppLogic.Profile.Common;

namespace FenriNo.AppLogic.Analytics.Common.Profile
{
    /// <summary>
    /// Event notify about changes in profile data.
    /// </summary>
    [Serializable]
    public class ZProfileEventAnalyticsDataChanged : ZProfileEvent
    {
        /// <summary>
        /// Current profile data.
        /// </summary>
        public ZProfileDataAnalytics profileData;

        /// <summary>
        /// Duplicates internals of event object.
        /// </summary>
        protected override void DoCloneMembers( ZProfileEvent toObject )
        {
            ZProfileEventAnalyticsDataChanged cmd = toObject as ZProfileEventAnalyticsDataChanged;
            if( null != cmd )
            {
                // Makes a deep copy so the cloned event never shares a dictionary with the source.
                // A null profileData stays null.
                cmd.profileData = profileData != null? profileData.Clone( ) as ZProfileDataAnalytics : null;
            }
        }
    }
}
