/*
 * Serializable chest profile state: slots, chest counter, next chest type, big-chest index and
 * star total.
 */
using System;

namespace FenriNo.AppLogic.Chest.Common.Profile
{
    [Serializable]
    public class ZProfileDataChest
    {
        public ZProfileDataChestSlot[] slots;

        public int chestCounter;
        public string nextChestType;
        public int bigChestIndex;

        public int stars;
    }
}
