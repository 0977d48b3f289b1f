/*
 * Serializable obstacle events on the shared room-object bases. The destroy event adds a position,
 * and the fire and thorn trap state changes each carry their own trap state enum. The fire-ball
 * cannon event is a state change with no data of its own.
 */
using System;
using FenriNo.Gameplay.Common.Events.Room.Object;
using FenriNo.Settings.Core;
using FenriNo.Settings.Dungeon;

namespace FenriNo.Gameplay.Common.Events.Room.Obstacle
{
    [Serializable]
    public class ZGpEventObstacleDamageGot : ZGpEventRoomObjectDamageGot
    {
    }

    [Serializable]
    public class ZGpEventObstacleDestroyed : ZGpEventRoomObjectDestroyed
    {
        public ZVector3 position;
    }

    [Serializable]
    public class ZGpEventObstacleFireBallCanonFirePrepared : ZGpEventRoomObjectStateChanged
    {
    }

    [Serializable]
    public class ZGpEventObstacleFireTrapStateChanged : ZGpEventRoomObjectStateChanged
    {
        public ZFireTrapState fireTrapState;
    }

    [Serializable]
    public class ZGpEventObstacleMoved : ZGpEventRoomObjectMoved
    {
    }

    [Serializable]
    public class ZGpEventObstacleThornTrapStateChanged : ZGpEventRoomObjectStateChanged
    {
        public ZThornTrapState thornTrapState;
    }
}
