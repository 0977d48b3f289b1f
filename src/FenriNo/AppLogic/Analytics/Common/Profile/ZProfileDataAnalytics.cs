using System;
using System.Collections.Generic;

namespace FenriNo.AppLogic.Analytics.Common.Profile
{
    /// <summary>
    /// Container for analytical profile data.
    /// </summary>
    [Serializable]
    public class ZProfileDataAnalytics : ICloneable
    {

        #region Common

        /// <summary>
        /// Is analytics is activated.
        /// </summary>
        public bool isActivated;

        /// <summary>
        /// Is user are payer.
        /// </summary>
        public bool isPayer;

        /// <summary>
        /// Opened chests counter dictionary.
        /// </summary>
        public Dictionary<string, int> openedChests;

        /// <summary>
        /// Spent consumables counter dictionary.
        /// </summary>
        public Dictionary<string, int> spentConsumables;

        /// <summary>
        /// Total in game time.
        /// </summary>
        public TimeSpan inGameTime;

        /// <summary>
        /// First launch date.
        /// </summary>
        public DateTime firstLaunchDate;

        /// <summary>
        /// Last launch date.
        /// </summary>
        public DateTime lastLaunchDate;

        #endregion // Common

        #region Engine

        /// <summary>
        /// Constructs data object.
        /// </summary>
        public ZProfileDataAnalytics( )
        {
            // Both dictionaries are created here so the lookups and Clone can use them without
            // null checks.
            openedChests = new Dictionary<string, int>( );
            spentConsumables = new Dictionary<string, int>( );
        }

        #endregion // Engine

        #region ICloneable

        /// <summary>
        /// Makes copy of profile data.
        /// </summary>
        public object Clone( )
        {
            var profileData = new ZProfileDataAnalytics( );
            // TimeSpan and DateTime are value types, so plain assignment gives the copy its own
            // values.
            profileData.inGameTime = inGameTime;
            profileData.isActivated = isActivated;
            profileData.isPayer = isPayer;
            profileData.firstLaunchDate = firstLaunchDate;
            profileData.lastLaunchDate = lastLaunchDate;

            // Clone writes into the new object's own dictionaries, so changing the copy never
            // alters this one's counters.
            foreach( var item in openedChests )
            {
                // Entries with an empty key are left out, so a copy can hold fewer entries than
                // the source; for example, keys "" and "gold" give a copy with only "gold". A null
                // key cannot occur in a Dictionary.
                if( string.IsNullOrEmpty( item.Key ) )
                    continue;

                profileData.openedChests[ string.Copy( item.Key ) ] = item.Value;
            }

            // Uses the same rule as opened chests: entries with an empty key are dropped and
            // counts are copied as they are.
            foreach( var item in spentConsumables )
            {
                if( string.IsNullOrEmpty( item.Key ) )
                    continue;

                profileData.spentConsumables[ string.Copy( item.Key ) ] = item.Value;
            }

            return profileData;
        }

        #endregion // ICloneable
    }
}
