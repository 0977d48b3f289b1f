/*
 * Serializable profile event carrying an in-progress flag, a start time, a sealed map, a float
 * progress and the reductions as plain TimeSpan values, not the reduction event objects
 * ZProfileDataDefenceUnsealing keeps.
 */
using System;
using System.Collections.Generic;
using FenriNo.AppLogic.Defence.Common.Settings;
using FenriNo.AppLogic.Profile.Common;

namespace FenriNo.AppLogic.Defence.Common.Profile {

[Serializable]
public class ZProfileEventDefenceUnsealingUpdated : ZProfileEvent {

    #region Variables
    
    public bool unsealingInProgress;
    
    public DateTime startTime;
    
    public ZDefenceMapSealedSettings unsealingMap;

    public List<TimeSpan> reduceList;

    public float progress;
    
    #endregion
}

}
