using System;
using FenriNo.AppLogic.Profile.Common;

namespace FenriNo.AppLogic.Analytics.Common.Profile
{
    /// <summary>
    /// Command to set app rated flag.
    /// </summary>
    [Serializable]
    public class ZProfileCmdSetAppRated : ZProfileCmd
    {

        #region Common

        /// <summary>
        /// Is app rated flag.
        /// </summary>
        public bool isAppRated;

        #endregion // Common

        #region ZProfileCmd

        /// <summary>
        /// Duplicates internals of command object.
        /// </summary>
        protected override void DoCloneMembers( ZProfileCmd toObject )
        {
            // The base class supplies the target object; when it is of another type the cast
            // yields null and nothing is copied.
            var cmd = toObject as ZProfileCmdSetAppRated;
            if( null != cmd ) {
                // Only the flag is copied here; members of the base command are handled by
                // ZProfileCmd itself.
                cmd.isAppRated = isAppRated;
            }
        }

        #endregion // ZProfileCmd
    }
}
