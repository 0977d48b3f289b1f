/*
 * Serializable profile command carrying one integer grade for the base orb probability.
 */
using System;
using FenriNo.AppLogic.Profile.Common;

namespace FenriNo.AppLogic.Dungeon.Common.Profile {

[Serializable]
public class ZProfileCmdGradeBaseOrbProbabilitySet : ZProfileCmd {
    
    #region Variables
    
    public int grade;
    
    #endregion
}

}
