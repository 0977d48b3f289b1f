/*
 * Serializable map from integer grade to orbs generator settings.
 */
using System;
using System.Collections.Generic;

namespace FenriNo.AppLogic.Dungeon.Common.Settings {

[Serializable]
public class ZOrbsGeneratorTableSettings {

    #region Variables
    
    public Dictionary<int, ZOrbsGeneratorSettings> grades;
    #endregion

    #region Constructors

    public ZOrbsGeneratorTableSettings() {
        // The map is empty, not null, on a new table.
        grades = new Dictionary<int, ZOrbsGeneratorSettings>();
    }
    
    #endregion
}

}
