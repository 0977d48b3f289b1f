/*
 * Finds the first entry in the table's items with a given type string and grade, returning
 * List.Find's default value when nothing matches.
 */
using FenriNo.Common.Settings.Gameplay;
using FenriNo.Settings.Dungeon;

namespace FenriNo.Settings.Ext.Gameplay
{
    public static class ZGradeRoomObjectTableSettingsExt
    {
        public static ZGradeRoomObjectSettings GetGradeSettings(this ZGradeRoomObjectTableSettings table, string type, int grade)
        {
            return table.items.Find(x => x.type == type && x.grade == grade);
        }

        public static ZGradeRoomObjectSettings GetGradeSettings<TSettings>(this ZGradeRoomObjectTableSettings table, int grade)
            where TSettings : ZRoomObjectBaseSettings
        {
            // The type string here is the full name of TSettings, namespace included, so entries
            // must be stored in that form to be found.
            return table.items.Find(x => x.type == typeof(TSettings).FullName && x.grade == grade);
        }
    }
}
