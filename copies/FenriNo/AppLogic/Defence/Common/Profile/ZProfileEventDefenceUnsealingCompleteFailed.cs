/*
 * Serializable profile event pairing a sealed map with an error string, the same shape as the
 * cancel and start failure events.
 */
using System;
using FenriNo.AppLogic.Defence.Common.Settings;
using FenriNo.AppLogic.Profile.Common;

namespace FenriNo.AppLogic.Defence.Common.Profile {

[Serializable]
public class ZProfileEventDefenceUnsealingCompleteFailed : ZProfileEvent {

    #region Variables

    public ZDefenceMapSealedSettings map;

    public string error;

    #endregion
    
}

}
