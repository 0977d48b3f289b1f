/*
 * Serializable general chest settings: big-chest rate, stars needed for a new chest, and a slot
 * count that defaults to 3.
 */
using System;
using FenriNo.AppLogic.Profile.Common;

namespace FenriNo.AppLogic.Chest.Common.Settings
{
    [Serializable]
    public class ZChestGeneralSettings
    {
        public int bigChestRate;
        public int starsToNewChest;
        public int slotsCount = 3;
    }
}
