/*
 * Serializable profile event carrying a sealed map and its unsealed counterpart, a force flag, the
 * start time and the time reductions; the maps, start time and reduction list share their types
 * with ZProfileDataDefenceUnsealing.
 */
using System;
using System.Collections.Generic;
using FenriNo.AppLogic.Defence.Common.Settings;
using FenriNo.AppLogic.Profile.Common;

namespace FenriNo.AppLogic.Defence.Common.Profile {
    
[Serializable]
public class ZProfileEventDefenceUnsealingCompleted : ZProfileEvent {

    #region Variables

    public ZDefenceMapSealedSettings mapSealed;

    public ZDefenceMapUnsealedSettings mapUnsealed;

    public bool isForceUnsealed;

    public DateTime startTime;

    public List<ZProfileEventDefenceUnsealingTimeReduced> reduceList;

    #endregion
    
    #region Constructors
    
    public ZProfileEventDefenceUnsealingCompleted() {
        // The reduction list is empty rather than null on a new event.
        reduceList = new List<ZProfileEventDefenceUnsealingTimeReduced>();
    }
    
    #endregion
    
}

}
