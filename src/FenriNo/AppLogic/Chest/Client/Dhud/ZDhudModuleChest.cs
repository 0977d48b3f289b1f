/*
 * Builds a chest debug menu. For every public field of ZChestType, it reads the field's static
 * value as a chest-type string and adds an "Add" button and an "Open" button, each of which
 * schedules a job for that type. Two integer editors write the stars count and slot index into
 * instance fields. The "Add stars" and "Start unlocking slot" buttons read those fields only when
 * clicked.
 */
using System.Reflection;
using JalriNor.Global.Dhud;
using FenriNo.AppLogic.Chest.Common.Settings;

namespace FenriNo.AppLogic.Chest.Client.Dhud
{
    /// <summary>
    /// Логика меню бэкдоров сундуков
    /// </summary>
    public class ZDhudModuleChest : ZDhudModule
    {
        /// <summary>
        /// Starts at 0 until the editor changes it, so clicking "Add stars" first passes 0,
        /// although the editor is declared with bounds 1 and 10.
        /// </summary>
        private int _starsCount;
        /// <summary>
        /// Editor is declared with bounds 0 and 2, and the value is passed to
        /// ZJobChestUnlockingStart on click.
        /// </summary>
        private int _slotIndex;
        
        protected override void DoSetup()
        {
            foreach (var field in typeof(ZChestType).GetFields())
            {
                // Declared inside the loop, so each button's lambda captures its own type value
                // rather than the last one; it is null if the field's value is not a string.
                string chestType = field.GetValue(null) as string;
                
                menuBuilder.AddButton(
                    $"Chest/Add/{field.Name}",
                    null,
                    a =>
                    {
                        var job = new ZJobChestAdd(chestType, 0);
                        job.Schedule();
                    }
                );
            }
            
            menuBuilder.AddEditInt( 
                "Chest/Stars count:", 
                null, 
                xContext => _starsCount,
                (xContext, xVal) => _starsCount = xVal,
                1, 10 );

            menuBuilder.AddButton(
                "Chest/Add stars",
                null,
                a =>
                {
                    // Reads the field at click time, so the latest edited value is used.
                    var job = new ZJobChestStarsAdd(_starsCount);
                    job.Schedule();
                }
                );
            
            menuBuilder.AddEditInt(
                "Chest/Slot index:",
                null,
                xContext => _slotIndex,
                (xContext, xVal) => _slotIndex = xVal,
                0, 2
            );

            
            menuBuilder.AddButton(
                "Chest/Start unlocking slot",
                null,
                a =>
                {
                    var job = new ZJobChestUnlockingStart(_slotIndex);
                    job.Schedule();
                }
            );
            
            // A second pass over the same fields, so the Open buttons are registered after the
            // slot controls.
            foreach (var field in typeof(ZChestType).GetFields())
            {
                string chestType = field.GetValue(null) as string;
                
                menuBuilder.AddButton(
                    $"Chest/Open/{field.Name}",
                    null,
                    a =>
                    {
                        var job = new ZJobChestOpen(chestType);
                        job.Schedule();
                    }
                );
            }
        }
    }
}
