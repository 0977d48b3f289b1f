using System;
using FenriNo.AppLogic.Profile.Common;

namespace FenriNo.AppLogic.Analytics.Common.Profile
{
    /// <summary>
    /// Event sent in response to analytics app rated state change.
    /// </summary>
    [Serializable]
    public class ZProfileEventAppRated : ZProfileEvent
    {

        #region Common

        /// <summary>
        /// Is app rated flag.
        /// </summary>
        public bool isAppRated;

        #endregion // Common

        #region ZProfileEvent

        /// <summary>
        /// Duplicates internals of event object.
        /// </summary>
        protected override void DoCloneMembers( ZProfileEvent toObject )
        {
            // When the target is not a ZProfileEventAppRated the cast yields null and the copy is
            // skipped without an error.
            var cmd = toObject as ZProfileEventAppRated;
            if( null != cmd ) {
                // Only the flag is copied here; members of the base event are handled by
                // ZProfileEvent itself.
                cmd.isAppRated = isAppRated;
            }
        }

        #endregion // ZProfileEvent
    }
}
