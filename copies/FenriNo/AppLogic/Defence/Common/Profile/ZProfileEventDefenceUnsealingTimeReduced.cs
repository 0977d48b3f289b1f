/*
 * Serializable time-reduction event from the time module, extended with a sealed map field;
 * unsealing state and completion events keep lists of it.
 */
using System;
using FenriNo.AppLogic.Defence.Common.Settings;
using FenriNo.AppLogic.Time.Common.Profile;

namespace FenriNo.AppLogic.Defence.Common.Profile {

[Serializable]
public class ZProfileEventDefenceUnsealingTimeReduced : ZProfileEventTimeReduced {

    #region Variables

    public ZDefenceMapSealedSettings unsealingMap;

    #endregion
    
}

}
