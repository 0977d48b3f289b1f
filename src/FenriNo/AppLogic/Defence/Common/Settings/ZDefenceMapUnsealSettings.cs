/*
 * Serializable unseal rule for an integer rarity: a pveLocation string and a list of room ranges,
 * each carrying a weight.
 */
using System;
using System.Collections.Generic;
using FenriNo.Settings.Core;

namespace FenriNo.AppLogic.Defence.Common.Settings {

[Serializable]
public class ZDefenceMapUnsealSettings {

    #region Variables

    public int rarity;

    public string pveLocation;

    public List<ZDefenceMapRoomsRangeSettings> roomsRanges;

    #endregion

    #region Constructors

    public ZDefenceMapUnsealSettings() {
        // The list is empty rather than null on construction.
        roomsRanges = new List<ZDefenceMapRoomsRangeSettings>();
    }
    
    #endregion
}

}
