/*
 * Returns the fixed settings keys for PVE levels, locations and bosses. Each method ignores args
 * and is tagged with the settings type that the convertor stores under its key.
 */
namespace FenriNo.AppLogic.Pve.Common.Settings
{
    using FenriNo.AppLogic.Settings.Common;

    [ZAttSettingsKeyClass]
    public static class ZSettingsKey
    {
        [ZAttSettingsKeyMethod(typeof(ZPveLevelSettingsHolder))]
        public static string GetKeyForPveLevelsDescription(object[] args = null)
        {
            return "pve_levels";
        }

        [ZAttSettingsKeyMethod(typeof(ZPveLocationSettingsHolder))]
        public static string GetKeyForPveLocationsDescription(object[] args = null)
        {
            return "pve_locations";
        }

        [ZAttSettingsKeyMethod(typeof(ZPveBossTableSettings))]
        public static string GetKeyForPveBossSettings(object[] args = null)
        {
            return "pve_boss";
        }
    }
}
