/*
 * Serializable profile event pairing a slot index with an error string.
 */
using System;
using FenriNo.AppLogic.Profile.Common;

namespace FenriNo.AppLogic.Defence.Common.Profile {

[Serializable]
public class ZProfileEventDefenceMapUnsealedSlotUnlockFailed : ZProfileEvent {

    #region Variables

    public int slotIndex;

    public string error;
    #endregion

}

}
