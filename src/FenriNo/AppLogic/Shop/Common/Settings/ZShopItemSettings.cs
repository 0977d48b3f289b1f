using System;
using FenriNo.AppLogic.Reward.Common.Settings;

namespace FenriNo.AppLogic.Shop.Common.Settings
{
	/// <summary>
	/// One item of the shop popup: the tab it stands on, its reward, its normal price and the
	/// price and discount shown while a sale runs.
	/// </summary>
	[Serializable]
	public class ZShopItemSettings
	{
		public string id;
		public int tab;
		public ZRewardBaseSettings reward;
		public ZShopPriceType priceType;
		public string normalPriceValue;
		public string discontPriceValue;
		/// <summary>
		/// Share of the normal price taken off during a sale, 0.25 for 25 %.
		/// </summary>
		public float discont;
		public bool isBestDeal;
		public bool isMostPopular;
	}
}
