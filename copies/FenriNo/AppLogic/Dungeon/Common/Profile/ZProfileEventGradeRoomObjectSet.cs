/*
 * Serializable profile event with old and new integer values plus a type string naming the room
 * object.
 */
using System;
using FenriNo.AppLogic.Profile.Common;

namespace FenriNo.AppLogic.Dungeon.Common.Profile {

[Serializable]
public class ZProfileEventGradeRoomObjectSet : ZProfileEvent {
    
    #region Variables
    
    public int oldValue;

    public int newValue;

    public string type;
    #endregion
}

}
