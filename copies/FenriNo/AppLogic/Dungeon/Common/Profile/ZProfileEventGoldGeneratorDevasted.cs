/*
 * Serializable profile event recording a mined value and a time, along with the grade, duration
 * and value used for mining.
 */
using System;
using FenriNo.AppLogic.Profile.Common;

namespace FenriNo.AppLogic.Dungeon.Common.Profile {

[Serializable]
public class ZProfileEventGoldGeneratorDevasted : ZProfileEvent {

    #region Variables
    
    public int minedValue;
    
    public DateTime time;
    
    public int grade;
    
    public TimeSpan miningDuration;

    public int miningValue;
    #endregion
}
}
