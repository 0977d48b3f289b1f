using System;
using FenriNo.Skeleton.Events;

namespace FenriNo.Gameplay.Common.Events.Room.Object
{
    /// <summary>
    /// Carries no data of its own beyond the base event fields.
    /// </summary>
    [Serializable]
    public abstract class ZGpEventRoomObjectDestroyed : ZGpEventRoomObject
    {
    }
}
