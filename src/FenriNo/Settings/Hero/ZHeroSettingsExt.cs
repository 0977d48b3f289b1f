/*
 * Applies the hero's grade from the shared grade table, choosing the row whose grade matches and
 * whose type is the hero settings type's full name.
 */
using System;
using JalriNor;
using JalriNor.Model;
using FenriNo.Settings.Core;
using FenriNo.Settings.Dungeon;
using FenriNo.Settings.Hero;
using FenriNo.Settings.Ext.Gameplay.Dungeon.Room;

namespace FenriNo.Settings.Hero
{
    public static class ZHeroSettingsExt
    {
        public static ZHeroSettings ApplyGrades(this ZHeroSettings heroSettings, global::FenriNo.Common.Settings.Gameplay.ZGradeRoomObjectTableSettings gradesTable, int grade)
        {
            var gradeSettings = gradesTable.items.Find(x => x.grade == grade && x.type == typeof(ZHeroSettings).FullName);
            if(gradeSettings == null)
            {
                // A grade with no matching row throws instead of leaving the hero ungraded;
                // otherwise the hero is changed in place and the same instance is returned.
                throw new System.ArgumentNullException(string.Format("Cannot find grade settings for Hero. grade = {0}", grade));
            }

            heroSettings.ApplyGrade(gradeSettings);

            return heroSettings;
        }
    }
}
