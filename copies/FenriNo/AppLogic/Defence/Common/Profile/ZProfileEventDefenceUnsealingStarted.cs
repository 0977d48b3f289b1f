/*
 * Serializable profile event carrying a sealed map and a DateTime start time, the same type as
 * ZProfileDataDefenceUnsealing.startTime.
 */
using System;
using FenriNo.AppLogic.Defence.Common.Settings;
using FenriNo.AppLogic.Profile.Common;

namespace FenriNo.AppLogic.Defence.Common.Profile {
    
[Serializable]
public class ZProfileEventDefenceUnsealingStarted : ZProfileEvent {

    #region Variables

    public ZDefenceMapSealedSettings map;

    public DateTime startTime;

    #endregion
    
}

}
