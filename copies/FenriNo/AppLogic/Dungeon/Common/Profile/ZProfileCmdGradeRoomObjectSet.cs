/*
 * Serializable profile command carrying an object type string and the integer grade to go with it.
 */
using System;
using FenriNo.AppLogic.Profile.Common;

namespace FenriNo.AppLogic.Dungeon.Common.Profile {

[Serializable]
public class ZProfileCmdGradeRoomObjectSet : ZProfileCmd {
    
    #region Variables
    
    public string objectType;
    
    public int grade;
    
    #endregion
}

}
