/*
 * One goal row: its id, type, mechanics name and parameters, which start as an empty dictionary.
 */
using System;
using System.Collections.Generic;


namespace FenriNo.AppLogic.Mission.Common.Settings
{
	[Serializable]
	public class ZMissionGoalSettings
	{
		public string id;
		public string type;
		public string mechanics;
		public Dictionary<string, object> mechanicsParams;


		public ZMissionGoalSettings()
		{
			mechanicsParams = new Dictionary<string, object>();
		}
	}
}
