/*
 * Serializable pair of an integer grade and the float probability value that goes with it.
 */
using System;

namespace FenriNo.AppLogic.Dungeon.Common.Profile {

[Serializable]
public class ZProfileDataDungeonBaseOrbProbability {

    #region Variabbles

    public int grade;
    
    public float probability;

    #endregion
}

}
