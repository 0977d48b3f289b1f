namespace FenriNo.AppLogic.Analytics.Common.Profile.Ext
{
    /// <summary>
    /// Static extension for ZProfileDataAnalytics class.
    /// </summary>
    public static class ZProfileDataAnalyticsExt
    {
        #region Requests

        /// <summary>
        /// Gets amount of spent consumables for specified key.
        /// </summary>
        /// <param name="profileData">
        /// Profile data in which request is processed.
        /// </param>
        /// <param name="key">
        /// Consumable sink config key in which expense is reason.
        /// </param>
        /// <returns>
        /// Amount of spent consumables.
        /// </returns>
        public static int GetSpentConsumablesAmount( this ZProfileDataAnalytics profileData, string key )
        {
            // A null profile and a key that was never counted both return 0, so callers cannot
            // tell "absent" from "zero". A null key still throws ArgumentNullException from
            // ContainsKey.
            if( null == profileData || false == profileData.spentConsumables.ContainsKey( key ) )
                return 0;

            // ContainsKey followed by the indexer does two lookups; TryGetValue would do one.
            // Either way the result is the same.
            return profileData.spentConsumables[ key ];
        }

        /// <summary>
        /// Gets amount of opened chests for specified key.
        /// </summary>
        /// <param name="profileData">
        /// Profile data in which request is processed.
        /// </param>
        /// <param name="chestType">
        /// Chest type name.
        /// </param>
        /// <returns>
        /// Amount of opened chests.
        /// </returns>
        public static int GetOpenedChestsAmount( this ZProfileDataAnalytics profileData, string chestType )
        {
            // A null profile or an unknown chest type returns 0. A null chestType throws
            // ArgumentNullException from ContainsKey.
            if( null == profileData || false == profileData.openedChests.ContainsKey( chestType ) )
                return 0;

            // The stored count is returned exactly as it is, with no range check, so a negative
            // value saved in the data would come back unchanged.
            return profileData.openedChests[ chestType ];
        }

        #endregion // Requests
    } // class ZProfileDataAnalyticsExt
} // namespace FenriNo.AppLogic.Analytics.Common.Profile.Ext
