/*
 * Builds a weight lookup for one numbered orb table, keyed by each entry's integer range. Null is
 * returned when the table number is absent.
 */
using System.Collections.Generic;
using FenriNo.Settings.Core;
using FenriNo.AppLogic.Pvp.Common.Settings;

namespace FenriNo.AppLogic.Pvp.Settings.Ext
{
    public static class ZPvpOrbTablesSettingsExt
    {
        public static Dictionary<ZRange<int>, float> GetTable(this ZPvpOrbTablesSettings settings, int tableNumber)
        {
            Dictionary<ZRange<int>, float> table = null;
            // There is no fallback table, so a missing number leaves the result null.
            if (settings.tables.ContainsKey(tableNumber))
            {
                table = new Dictionary<ZRange<int>, float>();
                var list = settings.tables[tableNumber];
                for (var i = 0; i < list.Count; ++i)
                {
                    // If two entries have equal ranges, the later entry's weight wins.
                    table[list[i].value] = list[i].weight;
                }
            }
            return table;
        }
    }
}
