/*
 * Extension methods that pick the next goal from the ordered goal table: the row just after the
 * furthest completed goal.
 */
using System.Collections.Generic;


namespace FenriNo.AppLogic.Mission.Common.Settings.Ext
{
	public static class ZMissionGoalsTableSettingsExt
	{
		public static ZMissionGoalSettings GetNextGoal(this ZMissionGoalsTableSettings tableSettings, string activeGoal, List<string> completedGoals)
		{
			ZMissionGoalSettings ret = null;
			// With no active goal and no completed goals, the first table row is returned; an
			// empty table throws here.
			if (string.IsNullOrEmpty(activeGoal) && (completedGoals == null || completedGoals.Count == 0))
			{
				ret = tableSettings.items[0];
			}
			else 
			{
				// Starting at -1 makes row 0 the answer when no completed id is found in the
				// table. For example, completed goals at rows 0 and 2 give row 3, or null if the
				// table has only 3 rows.
				int lastIndex = -1;
				foreach (var goal in completedGoals ?? new List<string>())
				{
					int goalIndex = tableSettings.GetMissionGoalIndex(goal);
					if (goalIndex > lastIndex)
					{
						lastIndex = goalIndex;
					}
				}

				if (tableSettings.items.Count > lastIndex + 1)
				{
					ret = tableSettings.items[lastIndex + 1];
				}
			}

			return ret;
		}


		public static int GetMissionGoalIndex(this ZMissionGoalsTableSettings tableSettings, string activeGoalId)
		{
			return tableSettings.items.FindIndex(x => x.id == activeGoalId);
		}
	}
}
