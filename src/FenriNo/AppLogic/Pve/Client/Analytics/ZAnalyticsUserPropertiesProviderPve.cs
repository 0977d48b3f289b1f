/*
 * Supplies two PvE analytics user properties from ZPveManager's profile data. The highest key in
 * levelsProgress becomes current_single_level, and the Pve entry of modesPlayStatistic becomes
 * pve_games_played. Both are 0 when there is no profile data.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using FenriNo.Settings.Gameplay;
using FenriNo.Skeleton;
using JalriNor.Global;
using JalriNor.Skeleton;

namespace FenriNo.AppLogic.Pve.Client.Analytics
{
    public class ZAnalyticsUserPropertiesProviderPve : MonoBehaviour, ZIAnalyticsUserPropertiesProvider
    {
        private Dictionary<string, object> _values = new Dictionary<string, object>();

        public void UpdateUserProperties()
        {
            // Max throws on an empty key set, so levelsProgress must hold at least one entry
            // whenever profileData is set.
            _values["current_single_level"] = ZNewGlob<ZPveManager>.instance.profileData != null
                ? ZNewGlob<ZPveManager>.instance.profileData.levelsProgress.Keys.Max()
                : 0;
            _values["pve_games_played"] = ZNewGlob<ZPveManager>.instance.profileData != null ? ZNewGlob<ZPveManager>.instance.profileData.modesPlayStatistic[ZGameplayModeType.Pve] : 0;
        }

        public Dictionary<string, object> GetUserProperties()
        {
            return _values;
        }
    }
}
