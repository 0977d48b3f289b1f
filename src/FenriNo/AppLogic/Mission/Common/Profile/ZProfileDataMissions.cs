/*
 * Serializable mission state of a profile: progress per active mission id, the lists of completed
 * mission and goal ids, and the current goal id. Clone builds a deep copy that shares no
 * collection or progress object with the source, and it maps null or empty strings to empty ones.
 */
using System;
using System.Collections.Generic;

using FenriNo.AppLogic.Mission.Common.Settings;


namespace FenriNo.AppLogic.Mission.Common.Profile
{
	[Serializable]
	public class ZProfileDataMissions : System.ICloneable
	{
		public Dictionary<string, ZMissionProgress> activeMissions;
		public List<string> completedMissions;


		public string goalId;
		public List<string> completedGoals;


		/// <summary>
		/// Starts with empty collections and a null goal id.
		/// </summary>
		public ZProfileDataMissions()
		{
			activeMissions = new Dictionary<string, ZMissionProgress>();
			completedMissions = new List<string>();
			completedGoals = new List<string>();
		}


		#region ICloneable implementation
		public object Clone()
		{
			var ret = new ZProfileDataMissions { 
				goalId = string.IsNullOrEmpty(goalId) ? string.Empty : string.Copy(goalId)
			};
			foreach (var item in this.activeMissions)
			{
				// Entries with a null or empty key are dropped from the copy.
				if (!string.IsNullOrEmpty(item.Key))
				{
					// A null progress value stays null; any other value gets its own
					// ZMissionProgress.
					ret.activeMissions[string.Copy(item.Key)] = item.Value != null ? item.Value.Clone() as ZMissionProgress : null;
				}
			}

			foreach(var item in this.completedGoals)
			{
				ret.completedGoals.Add(string.IsNullOrEmpty(item) ? string.Empty : string.Copy(item));
			}
			foreach(var item in this.completedMissions)
			{
				ret.completedMissions.Add(string.IsNullOrEmpty(item) ? string.Empty : string.Copy(item));
			}

			return ret;
		}
		#endregion
	}
}
