/*
 * Serializable map from integer grade to float probability; ZProfileDataDungeonBaseOrbProbability
 * stores one such grade and probability pair.
 */
using System;
using System.Collections.Generic;

namespace FenriNo.AppLogic.Dungeon.Common.Settings {

[Serializable]
public class ZBaseOrbProbabilitySettings {

    #region Variables
    
    public Dictionary<int, float> grades;
    #endregion

    #region Constructors

    public ZBaseOrbProbabilitySettings() {
        grades = new Dictionary<int, float>();
    }

    #endregion
}

}
