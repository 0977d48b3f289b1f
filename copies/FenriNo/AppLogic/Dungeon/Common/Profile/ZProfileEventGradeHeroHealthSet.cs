/*
 * Serializable profile event holding the old and new integer values of the hero health grade.
 */
using System;
using FenriNo.AppLogic.Profile.Common;

namespace FenriNo.AppLogic.Dungeon.Common.Profile {

[Serializable]
public class ZProfileEventGradeHeroHealthSet : ZProfileEvent {

    #region Variables
    
    public int oldValue;

    public int newValue;
    #endregion
}

}
