using JalriNor.Localization;

namespace FenriNo.AppLogic.Chest.Client.Localization
{
    /// <summary>
    /// String keys for Localization system
    /// </summary>
    public static class ZChestTextKeys
    {
        /// <summary>
        /// {0} is filled with the lower-cased chest type, e.g. "gold" gives
        /// "chest_type_gold_name_text".
        /// </summary>
        private const string _chestTypeNamePattern = "chest_type_{0}_name_text";
        
        public const string chestUnlockPopupHeader = "chest_unlock_popup_header";
        public const string chestUnlockPopupButtonUnlockText = "chest_unlock_popup_button_unlock_text";
        public const string chestUnlockPopupButtonOpenText = "chest_unlock_popup_button_open_text";
        public const string chestNameText = "chest_name_unlock_popup_text";
        public const string chestReadyText = "chest_ready_text";
        public const string chestUnlockPopupTapItText = "chest_unlock_popup_tap_it_text";


        /// <summary>
        /// Gets language resource key for chest name/
        /// </summary>
        /// <param name="chestType">Short chest type name (wooden, gold and etc.)</param>
        /// <returns>Resource key</returns>
        public static string GetChestTypeName(string chestType)
        {
            // Tutorial chest types reuse a regular chest's name key, so they need no keys of their
            // own. Any other type is passed through unchanged.
            var mappedChestType = chestType;
            switch (chestType){
                  case "tutorial1": // tutorial1 это сундук в туторе до бос1, который ves. по сути он деревянный
                  case "tutorial2": // tutorial2 это сундук в туторе после бос1, который должен быть золотой но по факту в тексте указан как деревянный
                      mappedChestType = "wooden";
                      break;
                  case "tutorial3":
                  case "tutorial4":
                      mappedChestType = "gold";
                      break;
                }
            
            // Lower-casing happens after mapping, so "Gold" and "gold" resolve to the same key.
            return ZLocalization.String(string.Format(_chestTypeNamePattern, mappedChestType.ToLower()));
        }
    }
}
