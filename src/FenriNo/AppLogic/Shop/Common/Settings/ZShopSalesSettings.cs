using System;
using System.Collections.Generic;

namespace FenriNo.AppLogic.Shop.Common.Settings
{
	/// <summary>
	/// One sale of the shop: from startTime to endTime (UTC) the items named in shopItems (ids of
	/// ZShopItemSettings) sell at their sale price.
	/// </summary>
	[Serializable]
	public class ZShopSalesSettings
	{
		public string id;
		public DateTime startTime;
		public DateTime endTime;
		public List<string> shopItems;

		public ZShopSalesSettings()
		{
			shopItems = new List<string>();
		}
	}

	/// <summary>
	/// Every sale of the shop.
	/// </summary>
	[Serializable]
	public class ZShopSalesTableSettings
	{
		public List<ZShopSalesSettings> items;

		public ZShopSalesTableSettings()
		{
			items = new List<ZShopSalesSettings>();
		}
	}
}
