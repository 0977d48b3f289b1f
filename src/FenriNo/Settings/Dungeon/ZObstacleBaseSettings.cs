/*
 * Abstract base for obstacle objects; DoClone stays abstract for subclasses.
 */
using System;

namespace FenriNo.Settings.Dungeon
{
    [Serializable]
    public abstract class ZObstacleBaseSettings : ZRoomObjectBaseSettings
    {
    }
}
