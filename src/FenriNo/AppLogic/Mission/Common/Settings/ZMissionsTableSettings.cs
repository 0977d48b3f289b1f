using System;
using System.Collections.Generic;

namespace FenriNo.AppLogic.Mission.Common.Settings
{
	/// <summary>
	/// Every mission, in the order they are given to the player.
	/// </summary>
	[Serializable]
	public class ZMissionsTableSettings
	{
		public List<ZMissionSettings> items;

		public ZMissionsTableSettings()
		{
			items = new List<ZMissionSettings>();
		}
	}
}
