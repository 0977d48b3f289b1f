/*
 * Subclass of the room-object damage event that adds no fields.
 */
using FenriNo.Gameplay.Common.Events.Room.Object;
using System;

namespace FenriNo.Gameplay.Common.Events.Hero
{
    [Serializable]
    public class ZGpEventHeroDamageGot : ZGpEventRoomObjectDamageGot
    {
    }
}
