/*
 * Picks ritual settings for a total orb count using the half-open ranges of the total table.
 */
using System.Linq;

namespace FenriNo.AppLogic.Ritual.Common.Settings.Ext
{
    public static class ZRitualTotalOrbTableSettingsExt
    {
        public static ZRitualSettings GetRitualSettings(this ZRitualTotalOrbTableSettings tableSettings, int totalOrb)
        {
            ZRitualSettings settings = null;

            // min is inclusive and max is exclusive; with a range of 0 to 1800, a total of 1800
            // does not match that item. When ranges overlap, the first item in list order wins.
            var item = 
                tableSettings.items.Find(x => x.range.min <= totalOrb && x.range.max > totalOrb);

            // Without a match, the item with the highest min is used. An empty list makes Last
            // throw InvalidOperationException.
            if(item == null)
            {
                // get last elem
                item = tableSettings.items.OrderBy(x => x.range.min).Last();
            }

            settings = item.settings;

            return settings;
        }
    }
}
