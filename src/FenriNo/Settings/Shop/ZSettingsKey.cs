/*
 * Names "shop" as the storage key of the shop settings, marked for attribute lookup.
 */
using FenriNo.AppLogic.Settings.Common;

namespace FenriNo.Settings.Shop
{
	[ZAttSettingsKeyClass]
	public static class ZSettingsKey
	{
		[ZAttSettingsKeyMethod(typeof(ZShopSettings))]
		public static string GetKeyForShop(object[] args = null)
		{
			return "shop";
		}
	}
}
