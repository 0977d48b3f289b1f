/*
 * Serializable profile event pairing a slot index with an unsealed map, the same shape as
 * ZProfileEventDefenceMapUnsealedSet.
 */
using System;
using FenriNo.AppLogic.Defence.Common.Settings;
using FenriNo.AppLogic.Profile.Common;

namespace FenriNo.AppLogic.Defence.Common.Profile {

[Serializable]
public class ZProfileEventDefenceMapUnsealedUnset : ZProfileEvent {

    #region Variables

    public int slotIndex;

    public ZDefenceMapUnsealedSettings unsealedMap;

    #endregion
}

}
