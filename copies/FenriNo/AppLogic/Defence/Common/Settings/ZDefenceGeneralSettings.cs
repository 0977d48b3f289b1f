/*
 * Holds the general defence settings: the base room id and skin, plus per-slot lock flags and
 * unlock conditions keyed by slot index, both filled by the settings parser.
 */
using System;
using System.Collections.Generic;
using FenriNo.Settings.UnlockConditions;

namespace FenriNo.AppLogic.Defence.Common.Settings
{
    [Serializable]
    public class ZDefenceGeneralSettings
    {
        public string baseRoomId;
        public int baseRoomSkin;
        public Dictionary<int, bool> lockedSlots;
        public Dictionary<int, ZIUnlockCondition> unlockSlotConditions;

        public ZDefenceGeneralSettings()
        {
            lockedSlots = new Dictionary<int, bool>();
            unlockSlotConditions = new Dictionary<int, ZIUnlockCondition>();
        }
    }
}
