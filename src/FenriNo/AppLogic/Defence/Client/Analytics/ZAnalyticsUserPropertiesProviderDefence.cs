/*
 * Reports defence analytics user properties: UpdateUserProperties writes the counts of unsealed
 * common and gold maps into a dictionary, which GetUserProperties hands out, so values reflect the
 * last update and the dictionary stays empty until the first.
 */
using System.Collections.Generic;
using UnityEngine;
using FenriNo.AppLogic.Tutorial.Common.Logic;
using FenriNo.Common.Utils;
using FenriNo.Profile;
using JalriNor.Global;
using JalriNor.Skeleton;

namespace FenriNo.AppLogic.Defence.Client.Analytics
{
	public class ZAnalyticsUserPropertiesProviderDefence : MonoBehaviour, ZIAnalyticsUserPropertiesProvider
	{
		private Dictionary<string, object> _values = new Dictionary<string, object>();
		private const string _defaultValue = "uknown";

		public void UpdateUserProperties()
		{
			// While the defence profile is not loaded, both counts report 0; the statistic array
			// is indexed by rarity level.
			_values["common_map_opened"] = ZNewGlob<ZDefenceManager>.instance.profileData != null ? ZNewGlob<ZDefenceManager>.instance.profileData.unsealedMapsStatistic[(int)RarityLevel.Common] : 0;
			_values["gold_map_opened"] = ZNewGlob<ZDefenceManager>.instance.profileData != null ? ZNewGlob<ZDefenceManager>.instance.profileData.unsealedMapsStatistic[(int)RarityLevel.Gold] : 0;
		}

		/// <summary>
		/// Returns the field itself, not a copy, so a held reference sees later updates.
		/// </summary>
		public Dictionary<string, object> GetUserProperties()
		{
			return _values;
		}
	}
}
