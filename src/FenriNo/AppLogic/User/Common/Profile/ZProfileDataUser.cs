using System;

namespace FenriNo.AppLogic.User.Common.Profile
{
    /// <summary>
    /// Container for user profile data.
    /// </summary>
    [Serializable]
    public class ZProfileDataUser : ICloneable
    {

        #region Common

        /// <summary>
        /// User name.
        /// </summary>
        public string name;

        /// <summary>
        /// Is app rated flag.
        /// </summary>
        public bool isAppRated;

        #endregion // Common

        #region Engine

        /// <summary>
        /// Constructs profile data object.
        /// </summary>
        public ZProfileDataUser( )
        {
            // Starts with an empty name rather than null so that Clone and other readers can copy
            // it without a null check.
            name = string.Empty;
            isAppRated = false;
        }

        #endregion // Engine

        #region ICloneable
        
        /// <summary>
        /// Makes copy of profile data.
        /// </summary>
        public object Clone( )
        {
            var profileData = new ZProfileDataUser( );
            // string.Copy throws on null, so this relies on name never being set to null after
            // construction.
            profileData.name = string.Copy( name );
            profileData.isAppRated = isAppRated;

            return profileData;
        }

        #endregion // ICloneable

    } // class ZProfileDataUser
} // namespace FenriNo.AppLogic.User.Common.Profile
