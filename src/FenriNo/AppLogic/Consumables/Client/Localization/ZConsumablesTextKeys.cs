/*
 * Holds string constants for shortage popups about gems, power-ups, chips, coins and keys. Most of
 * them come in header and text pairs. As const fields, their values are copied into compiled
 * callers, so a changed value needs those callers rebuilt.
 */
namespace FenriNo.AppLogic.Consumables.Client.Localization
{
    public static class ZConsumablesTextKeys
    {
        public const string notEnoughtGemsPopupText = "not_enought_gems";
        public const string notEnoughtGemsPopupHeader = "not_enought_gems_header";

        public const string notEnoughtPowerUpPopupHeader = "not_enought_powerup_popup_header";
        public const string notEnoughtPowerUpPopupText = "not_enought_powerup_popup_text";

        public const string notEnoughtChipsPopupHeader = "not_enought_chips_popup_header";
        public const string notEnoughtChipsPopupText = "not_enought_chips_popup_text";
        /// <summary>
        /// Only the chips group adds a third value, for a store button.
        /// </summary>
        public const string notEnoughtChipsStoreButtonText = "not_enought_chips_store_button_text";

        public const string notEnoughtCoinsPopupHeader = "not_enought_coins_popup_header";
        public const string notEnoughtCoinsPopupText = "not_enought_coins_popup_text";

        /// <summary>
        /// The keys group has no header or text value, only these two.
        /// </summary>
        public const string notEnoughtKeysPopupNumberMax = "not_enought_keys_popup_number_max";
        public const string notEnoughtKeysPopupCostFree = "not_enought_keys_popup_free";
    }
}
