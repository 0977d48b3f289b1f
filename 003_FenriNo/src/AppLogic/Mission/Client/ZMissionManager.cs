using System.Collections.Generic;
using System.Linq;
using FenriNo.AppLogic.Mission.Common.Profile;
using FenriNo.AppLogic.Mission.Common.Settings;
using FenriNo.Profile;
using FenriNo.AppLogic.Settings.Common;
using JalriNor.Skeleton;

namespace FenriNo.AppLogic.Mission.Client
{
	/// <summary>
	/// The client's view of the missions: the player's mission data from the profile and the
	/// mission settings by id.
	/// </summary>
	public class ZMissionManager : ZNewGlob<ZMissionManager>
	{
		/// <summary>
		/// The missions part of the current profile, or null before a profile is set.
		/// </summary>
		public ZProfileDataMissions profileData
		{
			get
			{
				ZProfileManager profileManager = ZNewGlob<ZProfileManager>.instance;
				return profileManager.isInited ? profileManager.profileData.missions : null;
			}
		}

		/// <summary>
		/// The ids of the active missions, in the profile's order.
		/// </summary>
		public List<string> GetActiveMissionsIds()
		{
			ZProfileDataMissions data = profileData;
			return data == null ? new List<string>() : data.activeMissions.Keys.ToList();
		}

		public ZMissionSettings GetMissionSettings(string missionId)
		{
			return ZSettingsManager.instance.GetSettings<ZMissionsTableSettings>().items.Find(x => x.id == missionId);
		}

		/// <summary>
		/// How the game shows the player to do a mission of the mechanics, or null.
		/// </summary>
		public ZMissionMechanicsHelpSettings GetHelpSettings(string mechanicsId)
		{
			ZMissionMechanicsHelpSettings settings;
			ZMissionMechanicsHelpTableSettings table = ZSettingsManager.instance.GetSettings<ZMissionMechanicsHelpTableSettings>();
			return mechanicsId != null && table.items.TryGetValue(mechanicsId, out settings) ? settings : null;
		}
	}
}
