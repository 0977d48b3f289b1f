/*
 * An abstract room object event with no fields of its own.
 */
using System;

namespace FenriNo.Gameplay.Common.Events.Room.Object
{
    [Serializable]
    public abstract class ZGpEventRoomObjectStateChanged : ZGpEventRoomObject
    {
    }
}
