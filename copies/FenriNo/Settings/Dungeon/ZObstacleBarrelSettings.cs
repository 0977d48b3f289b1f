/*
 * Barrel obstacle settings that start with a single health component at baseValue 1.
 */
using System;
using FenriNo.Settings.Core;

namespace FenriNo.Settings.Dungeon
{
    [Serializable]
    public class ZObstacleBarrelSettings : ZObstacleBaseSettings
    {
        public ZObstacleBarrelSettings()
        {
            var healthComponent = new ZHealthComponentSettings()
            {
                baseValue = 1,
            };

            components.Add(healthComponent);
        }

        public ZHealthComponentSettings health { get { return GetComponent<ZHealthComponentSettings>(); } }

        /// <summary>
        /// The constructor of the bare instance adds a default health component, which the base
        /// Clone clears before copying this object's components in.
        /// </summary>
        protected override ZRoomObjectBaseSettings DoClone()
        {
            var clone = new ZObstacleBarrelSettings();
            return clone;
        }
    }
}
