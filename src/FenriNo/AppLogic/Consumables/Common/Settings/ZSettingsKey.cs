/*
 * Supplies the settings key for ZConsumablesGeneralSettings, tied to that type by attribute. It
 * ignores args and always returns "consumables".
 */
using FenriNo.AppLogic.Settings.Common;

namespace FenriNo.AppLogic.Consumables.Common.Settings
{
    [ZAttSettingsKeyClass]
    public static class ZSettingsKey
    {
        [ZAttSettingsKeyMethod(typeof(ZConsumablesGeneralSettings))]
        public static string GetKeyForConsumablesGeneral(object[] args = null)
        {
            return "consumables";
        }
    }
}
