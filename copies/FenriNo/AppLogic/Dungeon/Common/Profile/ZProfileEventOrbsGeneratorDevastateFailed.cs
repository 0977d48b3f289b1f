/*
 * Serializable profile event with a reason string, time, grade, valueToDevastate and duration;
 * ZProfileEventOrbsGeneratorDevasted has an integer devastatedValue in place of the reason.
 */
using System;
using FenriNo.AppLogic.Profile.Common;

namespace FenriNo.AppLogic.Dungeon.Common.Profile {

[Serializable]
public class ZProfileEventOrbsGeneratorDevastateFailed : ZProfileEvent {
    
    #region Variables
    
    public string reason;
    
    public DateTime time;
    
    public int grade;

    public int valueToDevastate;
    
    public TimeSpan duration;
    #endregion
}

}
