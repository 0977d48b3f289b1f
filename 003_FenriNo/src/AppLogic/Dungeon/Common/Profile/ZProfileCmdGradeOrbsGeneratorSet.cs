using System;
using FenriNo.Profile.Core.Commands;

namespace FenriNo.AppLogic.Dungeon.Common.Profile {

/// <summary>
/// Command to set the orbs generator grade.
/// </summary>
[Serializable]
public class ZProfileCmdGradeOrbsGeneratorSet : ZProfileCmd {
    
    #region Variables
    
    public int grade;
    
    #endregion
}

}
