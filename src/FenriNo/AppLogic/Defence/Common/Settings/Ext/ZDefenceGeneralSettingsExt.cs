/*
 * Builds a fresh unsealed map for the base room from the general settings.
 */
using System;
using FenriNo.Settings.Core;

namespace FenriNo.AppLogic.Defence.Common.Settings.Ext {

public static class ZDefenceGeneralSettingsExt {

    #region Methods

    public static ZDefenceMapUnsealedSettings CreateBaseMap(this ZDefenceGeneralSettings settings) {
        ZGameplayId roomId = new ZGameplayId() {value = settings.baseRoomId};
        int skin = settings.baseRoomSkin;
        
        // Rarity is 0 and the id is a new GUID as 32 hex digits without hyphens; both durabilities
        // are -1, and GetWeariness returns 1 for this map because its room id equals baseRoomId.
        return new ZDefenceMapUnsealedSettings() {
            roomId = roomId,
            skin = skin,
            rarity = 0,
            id = Guid.NewGuid().ToString("N"),
            currentDurability = -1,
            initialDurability = -1
        };
    }

    #endregion
    
}
}
