/*
 * Fixed storage keys for the three mission settings tables. Each method is tagged with the table
 * type it serves, and each ignores its args parameter.
 */
using FenriNo.AppLogic.Settings.Common;


namespace FenriNo.AppLogic.Mission.Common.Settings
{
	[ZAttSettingsKeyClass]
	public static class ZSettingsKey
	{
		[ZAttSettingsKeyMethod(typeof(ZMissionsTableSettings))]
		public static string GetKeyForMissions(object[] args = null)
		{
			return "missions";
		}


		/// <summary>
		/// The goals table is stored as mission_goals, while the JSON section it is parsed from is
		/// named goals.
		/// </summary>
		[ZAttSettingsKeyMethod(typeof(ZMissionGoalsTableSettings))]
		public static string GetKeyForMissionGoals(object[] args = null)
		{
			return "mission_goals";
		}


		[ZAttSettingsKeyMethod(typeof(ZMissionMechanicsHelpTableSettings))]
		public static string GetKeyForMissionHelp(object[] args = null)
		{
			return "mission_help";
		}
	}
}
