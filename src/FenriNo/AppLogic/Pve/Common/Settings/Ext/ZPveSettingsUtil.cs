/*
 * Maps the five PVE location ids to skin numbers 0 to 4, and back again, through one static table.
 */
namespace FenriNo.AppLogic.Pve.Common.Settings.Ext
{
    using System.Collections.Generic;
    using System.Linq;

    public static class ZPveSettingsUtil
    {
        private static Dictionary<string, int> _locationToSkinAccordance = new Dictionary<string, int>()
        {
            { ZPveLocationId.garden    , 0 },
            { ZPveLocationId.castle    , 1 },
            { ZPveLocationId.jail      , 2 },
            { ZPveLocationId.lab       , 3 },
            { ZPveLocationId.forge     , 4 },
        };

        public static string GetLocationIdBySkin(int skin)
        {
            var locationId = string.Empty;
            if (_locationToSkinAccordance.ContainsValue(skin))
            {
                // Linear search by value. The values are distinct, so the first match is the only
                // one: skin 2 gives jail, and an unknown skin gives string.Empty.
                locationId = _locationToSkinAccordance.First(x => x.Value == skin).Key;
            }

            return locationId;
        }

        public static int GetSkinByLocationId(string locationId)
        {
            var skin = -1;
            if (!_locationToSkinAccordance.TryGetValue(locationId, out skin))
            {
                // A failed TryGetValue leaves 0, which is garden's skin, so -1 is set again here.
                // forge gives 4, and an unknown id gives -1.
                skin = -1;
            }

            return skin;
        }
    }
}
