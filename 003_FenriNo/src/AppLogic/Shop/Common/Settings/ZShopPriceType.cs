namespace FenriNo.AppLogic.Shop.Common.Settings
{
	/// <summary>
	/// What a shop item is paid with: gems, or a purchase in the store.
	/// </summary>
	public enum ZShopPriceType
	{
		Gem,
		InApp
	}
}
