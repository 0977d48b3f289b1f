/*
 * Serializable profile event carrying only the index of a slot.
 */
using System;
using FenriNo.AppLogic.Profile.Common;

namespace FenriNo.AppLogic.Defence.Common.Profile {

[Serializable]
public class ZProfileEventDefenceMapUnsealedSlotUnlocked : ZProfileEvent {

    #region Variables

    public int slotIndex;

    #endregion

}

}
