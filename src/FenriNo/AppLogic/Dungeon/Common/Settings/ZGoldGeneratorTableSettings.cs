/*
 * Serializable map from integer grade to gold generator settings.
 */
using System;
using System.Collections.Generic;

namespace FenriNo.AppLogic.Dungeon.Common.Settings {

[Serializable]
public class ZGoldGeneratorTableSettings {

    #region Variables
    
    public Dictionary<int, ZGoldGeneratorSettings> grades;
    #endregion

    #region Constructors

    public ZGoldGeneratorTableSettings() {
        // The map is empty, not null, on a new table.
        grades = new Dictionary<int, ZGoldGeneratorSettings>();
    }

    #endregion
}

}
