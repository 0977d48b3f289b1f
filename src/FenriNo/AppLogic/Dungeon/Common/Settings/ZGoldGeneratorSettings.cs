/*
 * Serializable gold generator values: an integer value and a duration.
 */
using System;

namespace FenriNo.AppLogic.Dungeon.Common.Settings {

[Serializable]
public class ZGoldGeneratorSettings {

    #region Variables
    
    public int value;
    
    public TimeSpan duration;
    #endregion

}

}
