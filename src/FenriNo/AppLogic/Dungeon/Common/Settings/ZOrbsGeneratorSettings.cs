/*
 * Serializable orbs generator values: an integer value range and a duration.
 */
using System;
using FenriNo.Settings.Core;

namespace FenriNo.AppLogic.Dungeon.Common.Settings {

[Serializable]
public class ZOrbsGeneratorSettings {

    #region Variables
    
    public ZRange<int> valuesRange;
    
    public TimeSpan duration;
    #endregion

}

}
