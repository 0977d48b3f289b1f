/*
 * Abstract base for serializable room object events that hold an object type string, a room index
 * and an object id. Clone creates an instance of the caller's runtime type and copies these shared
 * fields. It then calls DoCloneMembers so each subclass copies its own fields onto the same
 * target.
 */
using System;
using FenriNo.Settings.Core;
using FenriNo.Skeleton.Events;

namespace FenriNo.Gameplay.Common.Events.Room.Object
{
    [Serializable]
    public abstract class ZGpEventRoomObject : ZIEvent, ICloneable
    {
        #region MEMBERS

        public string objectType;
        public int roomIndex;
        public ZGameplayId objectId;
        #endregion // MEMBERS

        #region ICloneable


        public object Clone()
        {
            ZGpEventRoomObject ret = CreateInstanceForClone();
            CopyMembers(ret);
            return (ret);
        }

        protected virtual ZGpEventRoomObject CreateInstanceForClone()
        {
            // GetType returns the concrete subclass, never this abstract type, so the subclass
            // needs a public parameterless constructor.
            return (Activator.CreateInstance(GetType()) as ZGpEventRoomObject);
        }

        protected virtual void DoCloneMembers(ZGpEventRoomObject toObject)
        {
        }

        private void CopyMembers(ZGpEventRoomObject toObject)
        {
            // A null or empty objectType becomes string.Empty in the copy, so clones never carry a
            // null objectType.
            toObject.objectType = (string.IsNullOrEmpty(objectType) ? string.Empty : string.Copy(objectType));
            toObject.roomIndex = roomIndex;
            toObject.objectId = (objectId != null ? objectId.Clone() as ZGameplayId : null);

            DoCloneMembers(toObject);
        }
        #endregion // ICloneable
    }
}
