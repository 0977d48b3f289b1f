/*
 * Serializable profile event carrying a sealed map and a TimeSpan named elapsedTime instead of a
 * start time.
 */
using System;
using FenriNo.AppLogic.Defence.Common.Settings;
using FenriNo.AppLogic.Profile.Common;

namespace FenriNo.AppLogic.Defence.Common.Profile {
    
[Serializable]
public class ZProfileEventDefenceUnsealingCancelled : ZProfileEvent {

    #region Variables

    public ZDefenceMapSealedSettings map;

    public TimeSpan elapsedTime;

    #endregion
}

}
