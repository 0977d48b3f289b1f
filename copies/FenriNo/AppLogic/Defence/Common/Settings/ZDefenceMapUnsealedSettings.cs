/*
 * Serializable unsealed map that adds a room id, a skin and initial and current durability;
 * CreateBaseMap sets both durabilities to -1.
 */
using System;
using FenriNo.Settings.Core;

namespace FenriNo.AppLogic.Defence.Common.Settings {

[Serializable]
public class ZDefenceMapUnsealedSettings : ZDefenceMapBaseSettings {

    #region Variables
    
    public ZGameplayId roomId;

    public int skin;
    
    public int initialDurability;
    
    public int currentDurability;

    #endregion
}

}
