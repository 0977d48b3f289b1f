/*
 * Gives each shop settings table type its fixed settings key, pairing each key method with its
 * type through attributes; the args go unused.
 */
using FenriNo.AppLogic.Settings.Common;

namespace FenriNo.AppLogic.Shop.Common.Settings
{
	[ZAttSettingsKeyClass]
	public static class ZSettingsKey
	{
		[ZAttSettingsKeyMethod(typeof(ZShopItemTableSettings))]
		public static string GetKeyForShopItems(object[] args = null)
		{
			return "shop_items";
		}

		[ZAttSettingsKeyMethod(typeof(ZShopSalesTableSettings))]
		public static string GetKeyForShopSales(object[] args = null)
		{
			return "shop_sales";
		}
	}
}
