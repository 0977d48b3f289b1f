/*
 * A room object event that carries an old and a new integer state, which the base class's
 * DoCloneMembers hook copies into clones.
 */
using System;

namespace FenriNo.Gameplay.Common.Events.Room.Object.Effects
{
    [Serializable]
    public class ZGpEventRoomObjectFrozenStateChanged : ZGpEventRoomObject
    {
        #region MEMBERS

        public int oldState;
        public int newState;
        #endregion // MEMBERS

        #region ICloneable

        protected override void DoCloneMembers(ZGpEventRoomObject toObject)
        {
            ZGpEventRoomObjectFrozenStateChanged cast = toObject as ZGpEventRoomObjectFrozenStateChanged;
            // With the base CreateInstanceForClone the target has this same runtime type, so the
            // cast succeeds and both states are copied.
            if (cast != null)
            {
                cast.oldState = oldState;
                cast.newState = newState;
            }
        }
        #endregion // ICloneable
    }
}
