/*
 * String ids of mission goal types: tutorial and league.
 */
namespace FenriNo.AppLogic.Mission.Common.Settings
{
	public static class ZMissionGoalType
	{
		public const string tutorial = "tutorial";
		public const string league = "league";
	}
}
