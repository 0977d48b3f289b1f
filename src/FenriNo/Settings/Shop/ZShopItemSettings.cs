using System;

namespace FenriNo.Settings.Shop
{
	/// <summary>
	/// A gem pack sold in the store, found by its product alias: the gems it gives and the free
	/// gems on top.
	/// </summary>
	[Serializable]
	public class ZShopItemSettings
	{
		public string productAlias;
		public int gems;
		public int freeGems;
		public bool isBestDeal;
		public bool isMostPopular;
	}
}
