/*
 * Holds the PVE level settings list, created empty so the convertor can append to it directly.
 */
namespace FenriNo.AppLogic.Pve.Common.Settings
{
    using System.Collections.Generic;

    [System.Serializable]
    public class ZPveLevelSettingsHolder
    {
        public List<ZPveLevelSettings> pveLevelSettingsList;

        public ZPveLevelSettingsHolder()
        {
            pveLevelSettingsList = new List<ZPveLevelSettings>();
        }
    }
}
