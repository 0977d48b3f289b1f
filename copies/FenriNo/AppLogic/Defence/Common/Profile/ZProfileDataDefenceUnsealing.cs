/*
 * Serializable profile state pairing a sealed map with its unsealed result, plus an executing
 * flag, a pveLocation string, a start time and the recorded time reductions.
 */
using System;
using System.Collections.Generic;
using FenriNo.AppLogic.Defence.Common.Settings;

namespace FenriNo.AppLogic.Defence.Common.Profile {

[Serializable]
public class ZProfileDataDefenceUnsealing {

    #region Variables

    public ZDefenceMapSealedSettings unsealingMap;

    public ZDefenceMapUnsealedSettings unsealedMap;

    public bool isExecuting;

    public string pveLocation;

    public DateTime startTime;

    public List<ZProfileEventDefenceUnsealingTimeReduced> reduceList;

    #endregion

    #region Constructors

    public ZProfileDataDefenceUnsealing() {
        // A new instance starts with an empty reduction list rather than null.
        reduceList = new List<ZProfileEventDefenceUnsealingTimeReduced>();
    }

    #endregion

}

}
