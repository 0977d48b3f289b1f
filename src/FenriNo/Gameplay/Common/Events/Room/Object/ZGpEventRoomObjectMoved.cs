/*
 * An abstract room object event that holds from and to positions, each cloned through ZVector3's
 * Clone by the base class hook.
 */
using System;
using FenriNo.Settings.Core;

namespace FenriNo.Gameplay.Common.Events.Room.Object
{
    [Serializable]
    public abstract class ZGpEventRoomObjectMoved : ZGpEventRoomObject
    {
        #region MEMBERS

        public ZVector3 from;
        public ZVector3 to;
        #endregion // MEMBERS

        #region ICloneable

        protected override void DoCloneMembers(ZGpEventRoomObject toObject)
        {
            ZGpEventRoomObjectMoved cast = toObject as ZGpEventRoomObjectMoved;
            if (cast != null)
            {
                // A null position stays null in the copy.
                cast.from = (from != null ? from.Clone() as ZVector3 : null);
                cast.to = (to != null ? to.Clone() as ZVector3 : null);
            }
        }
        #endregion // ICloneable
    }
}
