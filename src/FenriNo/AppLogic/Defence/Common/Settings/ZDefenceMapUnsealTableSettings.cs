/*
 * Serializable table holding a list of ZDefenceMapUnsealSettings entries.
 */
using System;
using System.Collections.Generic;

namespace FenriNo.AppLogic.Defence.Common.Settings {

[Serializable]
public class ZDefenceMapUnsealTableSettings {
    
    #region Variables

    public List<ZDefenceMapUnsealSettings> unsealSettingsItems;

    #endregion

    #region Constructors

    public ZDefenceMapUnsealTableSettings() {
        // The list is empty, not null, when the table is constructed.
        unsealSettingsItems = new List<ZDefenceMapUnsealSettings>();
    }

    #endregion
}

}
