using System;
using System.Collections.Generic;

namespace FenriNo.AppLogic.Shop.Common.Settings
{
	/// <summary>
	/// Every item of the shop popup, in the order they are shown.
	/// </summary>
	[Serializable]
	public class ZShopItemTableSettings
	{
		public List<ZShopItemSettings> items;

		public ZShopItemTableSettings()
		{
			items = new List<ZShopItemSettings>();
		}
	}
}
