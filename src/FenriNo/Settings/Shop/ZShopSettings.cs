using System;
using System.Collections.Generic;

namespace FenriNo.Settings.Shop
{
	/// <summary>
	/// The gem packs of the store.
	/// </summary>
	[Serializable]
	public class ZShopSettings
	{
		public List<ZShopItemSettings> items;

		public ZShopSettings()
		{
			items = new List<ZShopItemSettings>();
		}
	}
}
