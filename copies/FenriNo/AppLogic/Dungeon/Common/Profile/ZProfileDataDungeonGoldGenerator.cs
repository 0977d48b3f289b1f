/*
 * Serializable gold generator state: the current grade, duration, value and last devastation time,
 * plus a separate gradeToApply.
 */
using System;

namespace FenriNo.AppLogic.Dungeon.Common.Profile {

[Serializable]
public class ZProfileDataDungeonGoldGenerator {

    #region Variables
    
    public int grade;
    
    public TimeSpan duration;

    public int value;

    public DateTime lastTimeGeneratorDevastated;

    public int gradeToApply;

    #endregion
}

}
