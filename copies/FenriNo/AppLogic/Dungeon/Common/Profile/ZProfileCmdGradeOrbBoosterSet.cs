/*
 * Serializable profile command carrying one integer grade for the orb booster.
 */
using System;
using FenriNo.AppLogic.Profile.Common;

namespace FenriNo.AppLogic.Dungeon.Common.Profile {

[Serializable]
public class ZProfileCmdGradeOrbBoosterSet : ZProfileCmd {
    
    #region Variables
    
    public int grade;
    
    #endregion
}

}
