/*
 * Picks a matchmaking level near the user's level by adding an offset taken from levelsTable.
 */
using FenriNo.AppLogic.Pvp.Common.Settings;

namespace FenriNo.AppLogic.Pvp.Settings.Ext
{
    public static class ZPvpMatchmakingSettingsExt
    {
        public static int GetLevel(this ZPvpMatchmakingSettings settings, int userLevel)
        {
            var diff = ZRandomUtility.RandomValue(settings.levelsTable);
            // The result is clamped to between 1 and 30, so user level 29 with an offset of 3
            // gives 30.
            return System.Math.Min(System.Math.Max(userLevel + diff, 1), 30);
        }
    }
}
