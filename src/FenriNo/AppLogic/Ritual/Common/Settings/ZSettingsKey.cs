/*
 * Maps each ritual settings type to its settings key string through attributes.
 */
using FenriNo.AppLogic.Settings.Common;
using FenriNo.Settings.Core;

namespace FenriNo.AppLogic.Ritual.Common.Settings
{
    [ZAttSettingsKeyClass]
    public static class ZSettingsKey
    {
        /// <summary>
        /// The args parameter is ignored, so every call returns the same key.
        /// </summary>
        [ZAttSettingsKeyMethod(typeof(ZRitualTableSettings))]
        public static string GetKeyForRitualTableSettings(object[] args = null)
        {
            return "ritual";
        }

        [ZAttSettingsKeyMethod(typeof(ZRitualTotalOrbTableSettings))]
        public static string GetKeyForRitualTotalOrbTableSettings(object[] args = null)
        {
            return "ritual_total";
        }

        [ZAttSettingsKeyMethod(typeof(ZOrbSlotsUnlockSettings))]
        public static string GetKeyForRitualSlotsUnlockSettings(object[] args = null)
        {
            // This key differs from the "ritual_slots" JSON section name that the convertor
            // parses.
            return "orb_slots_unlocking";
        }
    }
}
