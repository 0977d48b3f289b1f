/*
 * Extension that rates an unsealed map's weariness as exactly 0 or 1.
 */
namespace FenriNo.AppLogic.Defence.Common.Settings.Ext {

public static class ZDefenceMapUnsealedSettingsExt {

    #region Methods

    public static float GetWeariness(this ZDefenceMapUnsealedSettings unsealedMap,
                                     ZDefenceGeneralSettings generalSettings) {
        // A null map or a map on the base room gives 1; a map on any other room gives 0.
        return unsealedMap != null && unsealedMap.roomId.value != generalSettings.baseRoomId ? 0 : 1;
    }

    #endregion
    
}

}
