/*
 * Holds the PVE location settings list, created empty so the convertor can append each parsed
 * location in JSON order.
 */
namespace FenriNo.AppLogic.Pve.Common.Settings
{
    using System.Collections.Generic;

    [System.Serializable]
    public class ZPveLocationSettingsHolder
    {
        public List<ZPveLocationSettings> pveLocationSettingsList;

        public ZPveLocationSettingsHolder()
        {
            pveLocationSettingsList = new List<ZPveLocationSettings>();
        }
    }
}
