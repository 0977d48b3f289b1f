/*
 * Applies a grade to a room object's settings by walking the grade's modifiers and overwriting
 * component values in place. A damage modifier sets the attack component's value, and a health
 * modifier sets the health component's value.
 */
using FenriNo.Common.Settings.Gameplay;
using FenriNo.Settings.Dungeon;

namespace FenriNo.Settings.Ext.Gameplay.Dungeon.Room
{
    public static class ZRoomObjectBaseSettingsExt
    {
        public static void ApplyGrade(this ZRoomObjectBaseSettings roomObjectSettings, ZGradeRoomObjectSettings gradeSettings)
        {
            var modifierSettingsCollection = gradeSettings.modifiers;
            // Values are replaced, not scaled, so when several modifiers of one kind appear the
            // last one wins. Modifiers of any other type are ignored.
            foreach (var modifierSettings in modifierSettingsCollection)
            {
                if (modifierSettings is ZGradeDamageModifierSettings)
                {
                    var gradeDamageSettings = (ZGradeDamageModifierSettings)modifierSettings;

                    var attackSettings = roomObjectSettings.GetComponent<ZAttackComponentSettings>();
                    // An object without the matching component is left unchanged for that
                    // modifier.
                    if (attackSettings != null)
                    {
                        attackSettings.value = gradeDamageSettings.value;
                    }
                }
                else if (modifierSettings is ZGradeHealthModifierSettings)
                {
                    var gradeHealthSettings = (ZGradeHealthModifierSettings)modifierSettings;

                    var healthSettings = roomObjectSettings.GetComponent<ZHealthComponentSettings>();
                    if (healthSettings != null)
                    {
                        healthSettings.value = gradeHealthSettings.value;
                    }
                }
            }
        }
    }
}
