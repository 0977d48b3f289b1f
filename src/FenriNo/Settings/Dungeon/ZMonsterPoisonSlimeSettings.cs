/*
 * Poison slime monster settings, which add an integer slimeAttack with a default of -1.
 */
using System;

namespace FenriNo.Settings.Dungeon
{
    [Serializable]
    public class ZMonsterPoisonSlimeSettings : ZMonsterBaseSettings
    {
        public int slimeAttack = -1;

        /// <summary>
        /// Carries slimeAttack across; the base Clone replaces the default components with copies
        /// of this object's components.
        /// </summary>
        protected override ZRoomObjectBaseSettings DoClone()
        {
            var clone = new ZMonsterPoisonSlimeSettings
            {
                slimeAttack = slimeAttack
            };
            return clone;
        }
    }
}
