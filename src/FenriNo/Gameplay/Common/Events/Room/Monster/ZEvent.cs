/*
 * Serializable monster events that reuse the room-object damage, destroy, move, rotate and
 * state-change bases. Only the slime state change adds a field, a ZSlimeState value.
 */
using System;
using FenriNo.Gameplay.Common.Events.Room.Object;
using FenriNo.Settings.Dungeon;

namespace FenriNo.Gameplay.Common.Events.Room.Monster
{
    [Serializable]
    public class ZGpEventMonsterDamageGot : ZGpEventRoomObjectDamageGot
    {
    }

    [Serializable]
    public class ZGpEventMonsterDestroyed : ZGpEventRoomObjectDestroyed
    {
    }

    [Serializable]
    public class ZGpEventMonsterMoved : ZGpEventRoomObjectMoved
    {
    }

    [Serializable]
    public class ZGpEventMonsterRotated : ZGpEventRoomObjectRotated
    {
    }

    [Serializable]
    public class ZGpEventMonsterSlimeStateChanged : ZGpEventRoomObjectStateChanged
    {
        public ZSlimeState monsterState;
    }
}
