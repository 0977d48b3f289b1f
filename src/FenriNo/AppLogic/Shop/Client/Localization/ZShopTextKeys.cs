/*
 * Holds shop popup strings: success and failure header and text pairs, a title with a discount
 * variant, chest and deal labels, an extra gems label, a free cost value and a disabled shop
 * message.
 */
namespace FenriNo.AppLogic.Shop.Client.Localization
{
    public static class ZShopTextKeys
    {
        public const string shopSuccessPopupHeader = "shop_buy_success_header";
        public const string shopSuccessPopupText = "shop_buy_success_text";

        public const string shopFailPopupHeader = "shop_buy_fail_header";
        public const string shopFailPopupText = "shop_buy_fail_text";

        public const string shopPopupTitleText = "shop_popup_title_text";
        public const string shopPopupTitleDiscontText = "shop_popup_title_discont_text";

        public const string shopPopupMythicalChestText = "shop_popup_mythical_chest_text";
        public const string shopPopupEpicChestText = "shop_popup_epic_chest_text";
        public const string shopPopupBestDealText = "shop_popup_best_deal_text";
        public const string shopPopupMostPopularText = "shop_popup_most_popular_text";

        public const string extraGemsNumberText = "shop_popup_extra_gems_text";

        /// <summary>
        /// The value is free_cost, without the shop_ prefix that every other value in this class
        /// carries.
        /// </summary>
        public const string freeCostKey = "free_cost";

        public const string disabledShopText = "shop_popup_disabled_text";
    }
}
