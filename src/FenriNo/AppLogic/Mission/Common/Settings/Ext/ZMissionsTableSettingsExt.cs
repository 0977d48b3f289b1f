/*
 * Extension methods that pick which missions from the ordered mission table to start next.
 * GetNextMission returns the row after the furthest active or completed mission, but only while
 * the tightest concurrency limit among active missions is not yet reached. GetNextMissions calls
 * it repeatedly, adding each pick to a working active list, until it returns null. Each pick
 * raises the furthest index, so the loop ends at the table's end or at the limit.
 */
using System;
using System.Collections.Generic;


namespace FenriNo.AppLogic.Mission.Common.Settings.Ext
{
	public static class ZMissionsTableSettingsExt
	{
		public static List<ZMissionSettings> GetNextMissions(this ZMissionsTableSettings tableSettings, List<string> activeMissions, List<string> completedMissions)
		{
			var ret = new List<ZMissionSettings>();

			// The list is copied so the caller's list is not changed; a null activeMissions throws
			// here.
			var currActMissions = new List<string>(activeMissions);
			while (true)
			{
				var mission = tableSettings.GetNextMission(currActMissions, completedMissions);
				if (mission != null)
				{
					ret.Add(mission);
					currActMissions.Add(mission.id);
				}
				else 
				{
					break;
				}
			}

			return ret;
		}


		public static ZMissionSettings GetNextMission(this ZMissionsTableSettings tableSettings, List<string> activeMissions, List<string> completedMissions)
		{
			ZMissionSettings ret = null;
			// With nothing active and nothing completed, the first row is returned without any
			// limit check; an empty table throws.
			if ((activeMissions == null || activeMissions.Count == 0) && (completedMissions == null || completedMissions.Count == 0))
			{
				ret = tableSettings.items[0];
			}
			else 
			{
				int missionsLimit = tableSettings.GetActiveMissionsLimit(activeMissions);
				// A null active list with some completed missions gives null. For example, with
				// two active missions whose limits are 3 and 2, the limit is 2, 2 > 2 fails, and
				// no mission is added.
				if (activeMissions != null && missionsLimit > activeMissions.Count)
				{
					List<string> allMissions = new List<string>();
					if (activeMissions.Count > 0)
					{
						allMissions.AddRange(activeMissions);
					}
					if (completedMissions != null && completedMissions.Count > 0)
					{
						allMissions.AddRange(completedMissions);
					}
					// Starting at 0 rather than -1 means that when no listed id is found in the
					// table, row 1 is returned, not row 0. Active ids at rows 2 and 4 give row 5.
					int lastIndex = 0;
					foreach (var mission in allMissions)
					{
						int missionIndex = tableSettings.GetMissionIndex(mission);
						if (missionIndex > lastIndex)
						{
							lastIndex = missionIndex;
						}
					}

					if (tableSettings.items.Count > lastIndex + 1)
					{
						ret = tableSettings.items[lastIndex + 1];
					}
				}
			}

			return ret;
		}


		/// <summary>
		/// Returns the smallest maxConcurrentMissions among the active missions found in the table,
		/// or int.MaxValue when none are found or the list is null or empty.
		/// </summary>
		public static int GetActiveMissionsLimit(this ZMissionsTableSettings tableSettings, List<string> activeMissions)
		{
			int ret = int.MaxValue;
			if (activeMissions != null && activeMissions.Count > 0)
			{
				foreach (var activeMission in activeMissions)
				{
					ZMissionSettings missionSettings = tableSettings.items.Find(x => x.id == activeMission);

					if (missionSettings != null && ret > missionSettings.maxConcurrentMissions)
					{
						ret = missionSettings.maxConcurrentMissions;
					}
				}
			}

			return ret;
		}


		public static int GetMissionIndex(this ZMissionsTableSettings tableSettings, string activeMissionId)
		{
			return tableSettings.items.FindIndex(x => x.id == activeMissionId);
		}
	}
}
