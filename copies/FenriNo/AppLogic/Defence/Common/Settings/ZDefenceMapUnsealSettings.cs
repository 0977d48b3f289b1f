/*
 * Unseal settings for each rarity: a location string and a list of weighted room ranges, gathered
 * into a table. Both constructors create empty lists, so the parser can append without null
 * checks.
 */
using System.Collections.Generic;

namespace FenriNo.AppLogic.Defence.Common.Settings
{
    [System.Serializable]
    public class ZDefenceMapUnsealSettings
    {
        public int rarity;
        public string pveLocation;
        public List<ZDefenceMapRoomsRangeSettings> roomsRanges;

        public ZDefenceMapUnsealSettings()
        {
            roomsRanges = new List<ZDefenceMapRoomsRangeSettings>(); 
        }
    }

    [System.Serializable]
    public class ZDefenceMapUnsealTableSettings
    {
        public List<ZDefenceMapUnsealSettings> unsealSettingsItems;

        public ZDefenceMapUnsealTableSettings()
        {
            unsealSettingsItems = new List<ZDefenceMapUnsealSettings>();
        }
    }
}
