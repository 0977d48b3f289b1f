/*
 * A room object event that holds from and to directions, which the clone hook copies by plain
 * assignment rather than through Clone.
 */
using System;
using FenriNo.Settings.Core;

namespace FenriNo.Gameplay.Common.Events.Room.Object
{
    [Serializable]
    public class ZGpEventRoomObjectRotated : ZGpEventRoomObject
    {
        #region MEMBERS

        public ZDirection from;
        public ZDirection to;
        #endregion // MEMBERS

        #region ICloneable

        protected override void DoCloneMembers(ZGpEventRoomObject toObject)
        {
            ZGpEventRoomObjectRotated cast = toObject as ZGpEventRoomObjectRotated;
            if (cast != null)
            {
                cast.from = from;
                cast.to = to;
            }
        }
        #endregion // ICloneable
    }
}
