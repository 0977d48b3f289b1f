/*
 * Holds the defence feature's localization key constants and builds rarity-specific keys and
 * localized map names. For rarity 2, the key helper returns "defence_map_name_2".
 * GetDefenceMapName(2) joins the localized "defence_map_rarity_name_2", a space and the localized
 * "defence_map_name".
 */
namespace FenriNo.AppLogic.Defence.Client.Localization
{
    using FenriNo.AppLogic.Defence.Common.Settings;
    using JalriNor.Localization;

    public static class ZDefenceTextKeys
    {
        public const string testRoom = "defence_test_room_text";
        public const string unsealStart = "defence_unseal_start_text";

        public const string unsealingCompleteTitle = "defence_unsealing_complete_text";

        public const string unsealingCancelTitle = "defence_unsealing_cancel_title_text";
        public const string unsealingCancelMessage = "defence_unsealing_cancel_message_text";

        public const string sellBucketText = "defence_sell_map_bucket_text";
        public const string sellMapTitle = "defence_sell_map_title_text";
        public const string sellMapMessage = "defence_sell_map_message_text";
        public const string defenceMapName = "defence_map_name";
        public const string defensePopupButtonRetrive = "defense_popup_button_retrive";
        public const string defensePopupButtonRevenge = "defense_popup_button_revenge";

        /// <summary>
        /// Returns the key itself, not localized text.
        /// </summary>
        public static string GetDefenceMapLocalizationKey(ZDefenceMapBaseSettings settings)
        {
            return $"defence_map_name_{settings.rarity}";
        }

        public static string GetDefenceMapName(ZDefenceMapBaseSettings settings)
        {
            return GetDefenceMapName(settings.rarity);
        }

        /// <summary>
        /// The localized rarity name comes first and the generic map name second, separated by one
        /// space.
        /// </summary>
        public static string GetDefenceMapName(int rarity)
        {
            return $"{GetDefenceMapRarityName(rarity)} {ZLocalization.String(defenceMapName)}";
        }

        public static string GetDefenceMapRarityName(int rarity)
        {
            return ZLocalization.String($"defence_map_rarity_name_{rarity}");
        }
    }
}
