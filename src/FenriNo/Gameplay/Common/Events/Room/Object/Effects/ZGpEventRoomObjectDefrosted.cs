/*
 * A concrete room object event that adds no fields to its base class.
 */
using System;

namespace FenriNo.Gameplay.Common.Events.Room.Object.Effects
{
    [Serializable]
    public class ZGpEventRoomObjectDefrosted : ZGpEventRoomObject
    {
    }
}
