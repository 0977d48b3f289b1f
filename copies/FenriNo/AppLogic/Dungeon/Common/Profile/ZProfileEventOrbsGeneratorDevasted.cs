/*
 * Serializable profile event with devastatedValue, time, grade, valueToDevastate and duration;
 * ZProfileEventOrbsGeneratorDevastateFailed has a reason string in place of devastatedValue.
 */
using System;
using FenriNo.AppLogic.Profile.Common;

namespace FenriNo.AppLogic.Dungeon.Common.Profile {

[Serializable]
public class ZProfileEventOrbsGeneratorDevasted : ZProfileEvent {

    #region Variables
    
    public int devastatedValue;
    
    public DateTime time;
    
    public int grade;

    public int valueToDevastate;
    
    public TimeSpan duration;
    #endregion
}

}
