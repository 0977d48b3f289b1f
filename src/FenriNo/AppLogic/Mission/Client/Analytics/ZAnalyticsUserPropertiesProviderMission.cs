/*
 * Provides analytics user properties. UpdateUserProperties recomputes "current_missions" from the
 * mission manager's profile data into a cached dictionary. GetUserProperties returns that same
 * dictionary instance, so callers see later updates.
 */
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using FenriNo.AppLogic.Mission.Common.Profile;
using FenriNo.AppLogic.Mission.Common.Settings;
using JalriNor.Global;
using JalriNor.Skeleton;

namespace FenriNo.AppLogic.Mission.Client.Analytics
{
	public class ZAnalyticsUserPropertiesProviderMission : MonoBehaviour, ZIAnalyticsUserPropertiesProvider
	{
		private Dictionary<string, object> _values = new Dictionary<string, object>();

		#region API Methods

		public void UpdateUserProperties()
		{
			_values["current_missions"] = GetCurrentMissions(ZNewGlob<ZMissionManager>.instance.profileData);
		}

		public Dictionary<string, object> GetUserProperties()
		{
			return _values;
		}

		#endregion

		#region SubClass Methods

		/// <summary>
		/// Each active mission key is followed by ", ", so missions m1 and m2 give "m1, m2, ". An
		/// empty set gives an empty string, and null profile data gives the initial value of
		/// result.
		/// </summary>
		private static string GetCurrentMissions(ZProfileDataMissions profileData)
		{
			string result = "uknown";

			if (profileData != null) {
				StringBuilder builder = new StringBuilder();

				foreach (KeyValuePair<string, ZMissionProgress> mission in profileData.activeMissions) {
					builder.Append(string.Format("{0}, ", mission.Key));
				}

				result = builder.ToString();
			}

			return result;
		}

		#endregion
	}
}
