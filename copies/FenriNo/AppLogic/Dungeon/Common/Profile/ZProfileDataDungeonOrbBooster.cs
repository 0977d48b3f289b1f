/*
 * Serializable orb booster state: an integer grade and an integer value.
 */
using System;

namespace FenriNo.AppLogic.Dungeon.Common.Profile {

[Serializable]
public class ZProfileDataDungeonOrbBooster {

    #region Variables
    
    public int grade;
    
    public int value;

    #endregion
}

}
