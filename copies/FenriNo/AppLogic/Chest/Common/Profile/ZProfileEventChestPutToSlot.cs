/*
 * Serializable profile event recording which chest type was placed into which slot.
 */
using System;
using FenriNo.AppLogic.Profile.Common;

namespace FenriNo.AppLogic.Chest.Common.Profile
{
    [Serializable]
    public class ZProfileEventChestPutToSlot : ZProfileEvent
    {
        public int slotIndex;
        public string chestType;

    }
}
