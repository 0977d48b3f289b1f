/*
 * Thorn trap obstacle settings that start with a single attack component whose baseValue is -1.
 */
using System;
using FenriNo.Settings.Core;

namespace FenriNo.Settings.Dungeon
{
    [Serializable]
    public class ZObstacleThornTrapSettings : ZObstacleBaseSettings
    {
        public ZObstacleThornTrapSettings()
        {
            var attackComponent = new ZAttackComponentSettings()
            {
                baseValue=-1,
            };

            components.Add(attackComponent);
        }

        public ZAttackComponentSettings attack { get { return GetComponent<ZAttackComponentSettings>(); } }

        /// <summary>
        /// The constructor of the bare instance adds a default attack component, which the base
        /// Clone clears before copying this object's components in.
        /// </summary>
        protected override ZRoomObjectBaseSettings DoClone()
        {
            var clone = new ZObstacleThornTrapSettings();
            return clone;
        }
    }
}
