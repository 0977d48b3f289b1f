/*
 * Serializable general defence settings: the base room id and skin that CreateBaseMap and
 * GetWeariness read, plus two int-keyed slot maps.
 */
using System;
using System.Collections.Generic;
using FenriNo.Settings.UnlockConditions;

namespace FenriNo.AppLogic.Defence.Common.Settings {

[Serializable]
public class ZDefenceGeneralSettings {

    #region Variables
    
    public string baseRoomId;
    
    public int baseRoomSkin;

    public Dictionary<int, bool> lockedSlots;

    public Dictionary<int, ZIUnlockCondition> unlockSlotConditions;
    
    #endregion
    
    #region Constructors

    public ZDefenceGeneralSettings() {
        // Both dictionaries start empty, not null.
        lockedSlots = new Dictionary<int, bool>();
        unlockSlotConditions = new Dictionary<int, ZIUnlockCondition>();
    }

    #endregion
}

}
