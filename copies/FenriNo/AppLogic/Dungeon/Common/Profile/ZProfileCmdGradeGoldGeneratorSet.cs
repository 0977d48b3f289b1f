/*
 * Serializable profile command carrying one integer grade for the gold generator.
 */
using System;
using FenriNo.AppLogic.Profile.Common;

namespace FenriNo.AppLogic.Dungeon.Common.Profile {

[Serializable]
public class ZProfileCmdGradeGoldGeneratorSet : ZProfileCmd {
    
    #region Variables
    
    public int grade;
    
    #endregion
}

}
