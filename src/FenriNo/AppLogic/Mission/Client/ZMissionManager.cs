using System.Collections.Generic;
using System.Linq;
using FenriNo.AppLogic.Mission.Common.Profile;
using FenriNo.AppLogic.Mission.Common.Settings;
using FenriNo.Profile;
using FenriNo.AppLogic.Settings.Common;
using FenriNo.Common.Messaging;
using FenriNo.Skeleton.Events;
using JalriNor.Skeleton;

namespace FenriNo.AppLogic.Mission.Client
{
	/// <summary>
	/// The client's view of the missions: the player's mission data from the profile, kept up to
	/// date by the mission events of the "appLogic" bus, and the mission settings by id.
	/// </summary>
	public class ZMissionManager : ZNewGlob<ZMissionManager>,
		ZIEventHandler<ZProfileEventMissionAppeared>,
		ZIEventHandler<ZProfileEventMissionProgressChanged>,
		ZIEventHandler<ZProfileEventMissionCompleted>,
		ZIEventHandler<ZProfileEventMissionGoalChanged>
	{
		/// <summary>
		/// Raised after a mission event has changed the missions data.
		/// </summary>
		public event System.Action updated;

		protected override void DoLoad()
		{
			ZEventBus.GetBus("appLogic").RegisterHandler<ZProfileEventMissionAppeared>(this);
			ZEventBus.GetBus("appLogic").RegisterHandler<ZProfileEventMissionProgressChanged>(this);
			ZEventBus.GetBus("appLogic").RegisterHandler<ZProfileEventMissionCompleted>(this);
			ZEventBus.GetBus("appLogic").RegisterHandler<ZProfileEventMissionGoalChanged>(this);
		}

		protected override void DoUnload()
		{
			ZEventBus.GetBus("appLogic").UnRegisterHandler<ZProfileEventMissionAppeared>(this);
			ZEventBus.GetBus("appLogic").UnRegisterHandler<ZProfileEventMissionProgressChanged>(this);
			ZEventBus.GetBus("appLogic").UnRegisterHandler<ZProfileEventMissionCompleted>(this);
			ZEventBus.GetBus("appLogic").UnRegisterHandler<ZProfileEventMissionGoalChanged>(this);
		}

		public void Handle(ZProfileEventMissionAppeared message)
		{
			if (profileData != null)
			{
				profileData.activeMissions[message.missionId] = message.progress;
			}

			updated?.Invoke();
		}

		public void Handle(ZProfileEventMissionProgressChanged message)
		{
			if (profileData != null && profileData.activeMissions.ContainsKey(message.missionId))
			{
				profileData.activeMissions[message.missionId] = message.progress;
			}

			updated?.Invoke();
		}

		/// <summary>
		/// A completed mission leaves the active ones for the completed ones.
		/// </summary>
		public void Handle(ZProfileEventMissionCompleted message)
		{
			if (profileData != null && profileData.activeMissions.Remove(message.missionId))
			{
				profileData.completedMissions.Add(message.missionId);
			}

			updated?.Invoke();
		}

		public void Handle(ZProfileEventMissionGoalChanged message)
		{
			if (profileData != null)
			{
				profileData.goalId = message.goalId;
			}

			updated?.Invoke();
		}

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
