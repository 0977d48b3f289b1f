using System.Linq;

using FenriNo.Settings.Ext.Gameplay.Dungeon.Room;

using FenriNo.Common.Settings.Gameplay;

namespace FenriNo.Settings.Hero
{
    public static class ZHeroSettingsExt
    {
        /// <summary>
        /// Finds the hero row for the exact grade. If there is none, it falls back to the last
        /// hero row in the table. A table with no hero rows makes Last throw. Mutates and returns the
        /// same hero.
        /// </summary>
        public static ZHeroSettings ApplyGrades(this ZHeroSettings heroSettings, ZGradeRoomObjectTableSettings gradesTable, int grade)
        {
            var gradeSettings = gradesTable.items.Find(x => (x.grade == grade) && (x.type == typeof(ZHeroSettings).FullName));
            if (gradeSettings == null)
            {
                gradeSettings = gradesTable.items.Last(x => x.type == typeof(ZHeroSettings).FullName);
            }
            heroSettings.ApplyGrade(gradeSettings);
            
            return heroSettings;
        }
    }
}
