/*
 * Maps each chest settings type to the fixed key that stores it. Each method is tagged with the
 * settings type it names and returns the same string whatever args holds. The chest convertor uses
 * these strings as section names and stamps its parsed results with them, so a key changed here
 * must match the section name in the JSON.
 */
using FenriNo.AppLogic.Settings.Common;
using FenriNo.AppLogic.Reward.Common.Settings;
using FenriNo.AppLogic.Reward.Common.Settings.Ext;

namespace FenriNo.AppLogic.Chest.Common.Settings
{
	[ZAttSettingsKeyClass]
	public static class ZSettingsKey
	{
		[ZAttSettingsKeyMethod(typeof(ZChestGeneralSettings))]
		public static string GetKeyForChestGeneral(object[] args = null)
		{
			return "chest_general";
		}

		[ZAttSettingsKeyMethod(typeof(ZChestUnlockingHolderSettings))]
		public static string GetKeyForChestUnlocking(object[] args = null)
		{
			return "chest_unlocking";
		}

		[ZAttSettingsKeyMethod(typeof(ZChestsTableSettings))]
		public static string GetKeyForChestsTable(object[] args = null)
		{
			return "chests";
		}

		[ZAttSettingsKeyMethod(typeof(ZChestRewardsTableSettings))]
		public static string GetKeyForChestReward(object[] args = null)
		{
			return "chest_rewards";
		}
	}
}
