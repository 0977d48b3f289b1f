using System;
using System.Collections.Generic;

namespace FenriNo.AppLogic.Mission.Common.Settings
{
	/// <summary>
	/// Every mission goal, in the order they are given to the player.
	/// </summary>
	[Serializable]
	public class ZMissionGoalsTableSettings
	{
		public List<ZMissionGoalSettings> items;

		public ZMissionGoalsTableSettings()
		{
			items = new List<ZMissionGoalSettings>();
		}
	}
}
