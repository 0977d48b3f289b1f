/*
 * Serializable entry with an integer room range, a skin and a float weight.
 */
using System;
using FenriNo.Settings.Core;

namespace FenriNo.AppLogic.Defence.Common.Settings {

[Serializable]
public class ZDefenceMapRoomsRangeSettings {

    #region Variables

    public ZRange<int> rooms;
    
    public int skin;
    
    public float weight;
    
    #endregion

}

}
