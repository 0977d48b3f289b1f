/*
 * Turns the find-rooms settings for a user level into a weight lookup. When no table exists for
 * that exact level, the table with the highest level key is used instead.
 */
using System.Collections.Generic;
using System.Linq;
using FenriNo.AppLogic.Pvp.Common.Settings;

namespace FenriNo.AppLogic.Pvp.Settings.Ext
{
    public static class ZPvpFindRoomsSettingsExt
    {
        public static Dictionary<ZPvpRoomsRangeSettings, float> GetTable(this ZPvpFindRoomsSettings settings, int userLevel)
        {
            Dictionary<ZPvpRoomsRangeSettings, float> table = null;
            // An exact level match wins. Otherwise the largest key is taken, so a level of 50 with
            // tables keyed 1 to 10 uses table 10. An empty tables map makes Last throw
            // InvalidOperationException.
            var tableNumber = settings.tables.ContainsKey(userLevel) ? userLevel : settings.tables.Keys.OrderBy(x => x).Last();
            if (settings.tables.ContainsKey(tableNumber))
            {
                table = new Dictionary<ZPvpRoomsRangeSettings, float>();
                var list = settings.tables[tableNumber];
                for (var i = 0; i < list.Count; ++i)
                {
                    // Each range entry is its own key. If two entries compare equal, the later
                    // entry's weight replaces the earlier one.
                    table[list[i]] = list[i].weight;
                }
            }
            return table;
        }
    }
}
