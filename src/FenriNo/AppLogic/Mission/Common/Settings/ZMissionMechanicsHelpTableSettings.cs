/*
 * Help sequences keyed by mechanics id. The converter fills it from mission_help items and stores
 * it under the mission_help key.
 */
using System;
using System.Collections.Generic;


namespace FenriNo.AppLogic.Mission.Common.Settings
{
	[Serializable]
	public class ZMissionMechanicsHelpTableSettings
	{
		public Dictionary<string, ZMissionMechanicsHelpSettings> items;


		public ZMissionMechanicsHelpTableSettings()
		{
			items = new Dictionary<string, ZMissionMechanicsHelpSettings>();
		}
	}
}
