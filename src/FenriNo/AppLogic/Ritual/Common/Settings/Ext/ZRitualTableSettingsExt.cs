/*
 * Looks up ritual settings by ritual number. It uses an exact match when one exists and otherwise
 * falls back to the nearest higher number, or to the highest number in the table.
 */
using System.Collections.Generic;
using System.Linq;

namespace FenriNo.AppLogic.Ritual.Common.Settings.Ext
{
    public static class ZRitualTableSettingsExt
    {
        /// <summary>
        /// A number not in the table resolves to the next larger one; with keys {1, 3, 5}, number 4
        /// gives the settings for 5 and number 7 gives the settings for 5 as well.
        /// </summary>
        public static ZRitualSettings GetRitualSettings(this ZRitualTableSettings ritualTableSettings, int ritualIndex)
        {
            ZRitualSettings settings = null;

            // find by ritual index
            if (ritualTableSettings.numbers.ContainsKey(ritualIndex) == true)
            {
                settings = ritualTableSettings.numbers[ritualIndex];
            }

            // This branch is also taken when an exact key exists but maps to null.
            if (settings == null)
            {
                // order all indices
                var a = ritualTableSettings.numbers.Keys.OrderBy(x => x);
                List<int> orderedRituals = a.ToList();

                // get next index from closest list
                int nextPos = orderedRituals.FindIndex(x => x > ritualIndex);
                // FindIndex returns -1 when no key is larger, so the largest key is used. An empty
                // table makes Last throw InvalidOperationException.
                int nextIndex = nextPos >= 0 ? orderedRituals[nextPos] : orderedRituals.Last();

                // get next settings
                if (ritualTableSettings.numbers.ContainsKey(nextIndex) == true)
                {
                    settings = ritualTableSettings.numbers[nextIndex];
                }

                // nextIndex always comes from the keys, so this branch is reached only when the
                // chosen entry holds null, and the largest key's value is returned, which may
                // itself be null.
                if (settings == null)
                {
                    // get last settings
                    nextIndex = a.Last();
                    settings = ritualTableSettings.numbers[nextIndex];
                }
            }

            return settings;
        }
    }
}
