/*
 * Exit obstacle settings with no components or fields beyond the base object state.
 */
using System;

namespace FenriNo.Settings.Dungeon
{
    [Serializable]
    public class ZObstacleExitSettings : ZObstacleBaseSettings
    {
        protected override ZRoomObjectBaseSettings DoClone()
        {
            var clone = new ZObstacleExitSettings();
            return clone;
        }
    }
}
