/*
 * Monster settings that start with a health component and an attack component, each with baseValue
 * 1, and expose them through typed accessors; the octopus variant only supplies a fresh instance
 * that the base Clone then fills.
 */
using System;
using FenriNo.Settings.Core;

namespace FenriNo.Settings.Dungeon
{
    [Serializable]
    public abstract class ZMonsterBaseSettings : ZRoomObjectBaseSettings
    {
        public ZMonsterBaseSettings()
        {
            var healthComponent = new ZHealthComponentSettings()
            {
                baseValue = 1,
            };

            var attackComponent = new ZAttackComponentSettings()
            {
                baseValue = 1,
            };

            // The accessors below find components by type, so the order in which they are added
            // changes nothing they return.
            components.Add(healthComponent);
            components.Add(attackComponent);
        }

        public ZHealthComponentSettings health { get { return GetComponent<ZHealthComponentSettings>(); } }
        public ZAttackComponentSettings attack { get { return GetComponent<ZAttackComponentSettings>(); } }

        /// <summary>
        /// Writes through the health accessor, so the health component added by the constructor
        /// must still be in the list.
        /// </summary>
        public void SetHealth(int health)
        {
            this.health.value = health;
        }

        public void SetAttack(int attack)
        {
            this.attack.value = attack;
        }
    }

    [Serializable]
    public class ZMonsterOctopusSettings : ZMonsterBaseSettings
    {
        protected override ZRoomObjectBaseSettings DoClone()
        {
            var clone = new ZMonsterOctopusSettings();
            return clone;
        }
    }
}
