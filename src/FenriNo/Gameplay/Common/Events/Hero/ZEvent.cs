/*
 * Serializable hero events built on the shared room-object event bases. Destroy, move and rotate
 * reuse those bases, while room enter, exit and transfer derive from ZGpEventRoomObject and add
 * positions or room indices.
 */
using System;
using FenriNo.Gameplay.Common.Events.Room.Object;
using FenriNo.Settings.Core;

namespace FenriNo.Gameplay.Common.Events.Hero
{
    [Serializable]
    public class ZGpEventHeroDestroyed : ZGpEventRoomObjectDestroyed
    {
        public bool isDestroyByExit;

        public ZGpEventHeroDestroyed()
        {
        }
    }

    [Serializable]
    public class ZGpEventHeroMoved : ZGpEventRoomObjectMoved
    {
    }

    [Serializable]
    public class ZGpEventHeroRoomEntered : ZGpEventRoomObject
    {
        public ZVector3 roomPositionStart;
    }

    [Serializable]
    public class ZGpEventHeroRoomExited : ZGpEventRoomObject
    {
    }

    [Serializable]
    public class ZGpEventHeroRoomTransfered : ZGpEventRoomObject
    {
        /// <summary>
        /// A transfer records both endpoints, each as a room index plus a position, so one event
        /// describes the whole move between rooms.
        /// </summary>
        public int fromRoomIndex;
        public ZVector3 fromPosition;

        public int toRoomIndex;
        public ZVector3 toPosition;
    }

    [Serializable]
    public class ZGpEventHeroRotated : ZGpEventRoomObjectRotated
    {
    }
}
