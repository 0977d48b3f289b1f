/*
 * Room-object moved event subclass that adds no fields or clone logic.
 */
using FenriNo.Gameplay.Common.Events.Room.Object;
using System;

namespace FenriNo.Gameplay.Common.Events.Room.Monster
{
    [Serializable]
    public class ZGpEventMonsterMoved : ZGpEventRoomObjectMoved
    {

    }
}
