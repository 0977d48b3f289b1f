/*
 * Extension that names an integer rarity from a fixed three-entry table, falling back to a default
 * for any other value.
 */
using System.Collections.Generic;

namespace FenriNo.AppLogic.Defence.Common.Settings.Ext {

public static class IntExt {

    #region Consts
    
    private const string _defaultName = "uknown";

    #endregion

    #region Methods - Properties
    public static string GetRarityName(this int rarity) {
        // Example: 1 yields its table entry, while 5 or -1 falls through to _defaultName; rarity 0
        // from CreateBaseMap is in the table.
        return _rarityNames.ContainsKey(rarity) ? _rarityNames[rarity] : _defaultName;
    }

    #endregion

    #region Variables

    private static Dictionary<int, string> _rarityNames = new Dictionary<int, string>() {
        {0, "tutorial"},
        {1, "common"},
        {2, "gold"}
    };

    #endregion
    
}

}
