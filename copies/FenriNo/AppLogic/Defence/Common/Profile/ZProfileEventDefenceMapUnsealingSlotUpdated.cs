/*
 * Serializable profile event wrapping an unsealing-state object of the type ZProfileDataDefence
 * keeps in its unsealing field.
 */
using System;
using FenriNo.AppLogic.Profile.Common;

namespace FenriNo.AppLogic.Defence.Common.Profile {

[Serializable]
public class ZProfileEventDefenceMapUnsealingSlotUpdated : ZProfileEvent {

    #region Variables

    public ZProfileDataDefenceUnsealing unsealingData;

    #endregion

}

}
