/*
 * Serializable profile command carrying one integer grade for hero health.
 */
using System;
using FenriNo.AppLogic.Profile.Common;

namespace FenriNo.AppLogic.Dungeon.Common.Profile {

[Serializable]
public class ZProfileCmdGradeHeroHealthSet : ZProfileCmd {
    
    #region Variables
    
    public int grade;
    
    #endregion
}

}
