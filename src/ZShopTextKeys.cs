/// <summary>
/// String keys for shop texts, passed to ZLocalization.String by the shop item and spin widgets.
/// The text for extraGemsNumberText is used as a format string with one argument, the free gems
/// count, so it may use only {0}. freeCostKey is shown when a spin costs zero or less.
/// </summary>
public static class ZShopTextKeys
{
	public const string shopSuccessPopupHeader = "shop_buy_success_header";
	public const string shopSuccessPopupText = "shop_buy_success_text";
	public const string shopFailPopupHeader = "shop_buy_fail_header";
	public const string shopFailPopupText = "shop_buy_fail_text";
	public const string shopPopupTitleText = "shop_popup_title_text";
	public const string shopPopupMythicalChestText = "shop_popup_mythical_chest_text";
	public const string shopPopupEpicChestText = "shop_popup_epic_chest_text";
	public const string shopPopupBestDealText = "shop_popup_best_deal_text";
	public const string shopPopupMostPopularText = "shop_popup_most_popular_text";
    public const string extraGemsNumberText = "shop_popup_extra_gems_text";
	public const string freeCostKey = "free_cost";
	public const string disabledShopText = "shop_popup_disabled_text";
}
