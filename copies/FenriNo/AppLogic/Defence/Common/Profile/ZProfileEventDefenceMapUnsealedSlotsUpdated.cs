/*
 * Serializable profile event carrying a list of unsealed-map slots, each with its own index, lock
 * flag and map.
 */
using System;
using System.Collections.Generic;
using FenriNo.AppLogic.Profile.Common;

namespace FenriNo.AppLogic.Defence.Common.Profile {

[Serializable]
public class ZProfileEventDefenceMapUnsealedSlotsUpdated : ZProfileEvent {

    #region Variables
    
    public List<ZProfileDataDefenceMapUnsealedSlot> slots;
   
    #endregion

    #region Constructors

    public ZProfileEventDefenceMapUnsealedSlotsUpdated() {
        // A freshly constructed event has an empty list, not null.
        slots = new List<ZProfileDataDefenceMapUnsealedSlot>();
    }

    #endregion
}

}
