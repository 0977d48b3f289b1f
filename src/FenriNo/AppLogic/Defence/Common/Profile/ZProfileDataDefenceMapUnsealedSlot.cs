/*
 * Serializable inventory slot, the element type of ZProfileDataDefence.inventory, holding an
 * index, a locked flag and an unsealed map.
 */
using System;
using FenriNo.AppLogic.Defence.Common.Settings;

namespace FenriNo.AppLogic.Defence.Common.Profile {

[Serializable]
public class ZProfileDataDefenceMapUnsealedSlot {

    #region Variables

    public int index;

    public bool locked;

    public ZDefenceMapUnsealedSettings map;

    #endregion
    
}

}
