/*
 * Maps a room index to room-table settings. Both methods scan items in order and use the first
 * entry whose inclusive min to max range holds the index. One method resolves a difficulty table
 * name into difficulty settings. The other reads the defence map rarity.
 */
using System.Linq;
using FenriNo.AppLogic.Pvp.Common.Settings;

namespace FenriNo.AppLogic.Pvp.Settings.Ext
{
    public static class ZPvpRoomsTableSettingsExt
    {
        /// <summary>
        /// The result comes from the difficulties map, indexed by difficulty. With items 1 to 5
        /// named "easy" and 6 to 10 named "hard", room 7 resolves to "hard". Any unmatched or
        /// unknown name falls back to the first entry the map enumerates.
        /// </summary>
        public static ZPvpDifficultySettings GetDifficultyTable(this ZPvpRoomsTableSettings tableSettings,
            ZPvpDifficultyTablesSettings pvpDifficultyTablesSettings, int roomIndex, int difficulty)
        {
            ZPvpDifficultySettings difficultySettings = null;
            var key = string.Empty;
            foreach (var pvpRoomsTableItemSettings in tableSettings.items)
            {
                // Both bounds are inclusive, and the first matching item wins when ranges overlap.
                if (roomIndex >= pvpRoomsTableItemSettings.roomsRange.min && roomIndex <= pvpRoomsTableItemSettings.roomsRange.max)
                {
                    key = pvpRoomsTableItemSettings.difficultyTable;
                    break;
                }
            }
            // This branch covers no matching item and an item with a null or empty table name.
            if (string.IsNullOrEmpty(key))
            {
                key = pvpDifficultyTablesSettings.difficulties.First().Key;
            }
            if(pvpDifficultyTablesSettings.difficulties.ContainsKey(key))
            {
                difficultySettings = pvpDifficultyTablesSettings.difficulties[key][difficulty];
            }
            else
            {
                // A name that matched an item but is missing from the difficulties map also falls
                // back to the first entry.
                difficultySettings = pvpDifficultyTablesSettings.difficulties.First().Value[difficulty];
            }
            return difficultySettings;
        }

        public static int GetDefenceMapRarityByRoom(this ZPvpRoomsTableSettings tableSettings, int roomIndex)
        {
            // A room outside every range yields rarity 0.
            var rarity = 0;
            foreach (var pvpRoomsTableItemSettings in tableSettings.items)
            {
                if (roomIndex >= pvpRoomsTableItemSettings.roomsRange.min && roomIndex <= pvpRoomsTableItemSettings.roomsRange.max)
                {
                    rarity = pvpRoomsTableItemSettings.defenceMapRarity;
                    break;
                }
            }
            return rarity;
        }
    }
}
