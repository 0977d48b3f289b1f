namespace FenriNo.AppLogic.Shop.Common.Settings
{
	/// <summary>
	/// What a shop item is paid with: a store purchase (the price value is the product alias) or
	/// gems (the price value is the number of gems).
	/// </summary>
	public enum ZShopPriceType
	{
		InApp,
		Gem,
	}
}
