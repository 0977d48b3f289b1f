/*
 * Serializable profile command carrying one integer grade for the orbs generator.
 */
using System;
using FenriNo.AppLogic.Profile.Common;

namespace FenriNo.AppLogic.Dungeon.Common.Profile {

[Serializable]
public class ZProfileCmdGradeOrbsGeneratorSet : ZProfileCmd {
    
    #region Variables
    
    public int grade;
    
    #endregion
}

}
