/*
 * Serializable orbs generator state: grade, duration, an integer value range, last devastation
 * time, a ready flag, the value to devastate and gradeToApply.
 */
using System;
using FenriNo.Settings.Core;

namespace FenriNo.AppLogic.Dungeon.Common.Profile {

[Serializable]
public class ZProfileDataDungeonOrbsGenerator {

    #region Variables
    
    public int grade;

    public TimeSpan duration;
    
    public ZRange<int> valuesRange;

    public DateTime lastTimeGeneratorDevastated;

    public bool readyToDevastate;

    public int valueToDevastate;

    public int gradeToApply;
    
    #endregion
    
    #region Constructors

    public ZProfileDataDungeonOrbsGenerator() {
        // The range is allocated here, so valuesRange is not null on a new instance.
        valuesRange = new ZRange<int>();
    }

    #endregion
}

}
