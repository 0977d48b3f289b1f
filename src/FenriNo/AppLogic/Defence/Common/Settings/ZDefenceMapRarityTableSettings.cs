/*
 * Serializable table holding a list of per-rarity map settings.
 */
using System;
using System.Collections.Generic;

namespace FenriNo.AppLogic.Defence.Common.Settings {

[Serializable]
public class ZDefenceMapRarityTableSettings {

    #region Variables

    public List<ZDefenceMapRaritySettings> rarities;

    #endregion

    #region Constructors

    public ZDefenceMapRarityTableSettings() {
        // The list is empty, not null, on a new table.
        rarities = new List<ZDefenceMapRaritySettings>();
    }
    
    #endregion
}

}
