/*
 * Holds the unlock conditions for orb slots, keyed by slot index. The constructor creates an empty
 * map.
 */
using System;
using System.Collections.Generic;

using FenriNo.Settings.UnlockConditions;

namespace FenriNo.AppLogic.Ritual.Common.Settings
{
    [System.Serializable]
    public class ZOrbSlotsUnlockSettings
    {
        public Dictionary<int, ZIUnlockCondition> slotsConditions;

        public ZOrbSlotsUnlockSettings()
        {
            this.slotsConditions = new Dictionary<int, ZIUnlockCondition>();
        }
    }
}
