/*
 * Serializable map from integer grade to integer booster value, created empty by the constructor.
 */
using System;
using System.Collections.Generic;

namespace FenriNo.AppLogic.Dungeon.Common.Settings {

[Serializable]
public class ZOrbBoosterSettings  {
    
    #region Variables
    
    public Dictionary<int, int> grades;
    
    #endregion
    
    #region Constructors

    public ZOrbBoosterSettings() {
        grades = new Dictionary<int, int>();
    }

    #endregion
}

}
