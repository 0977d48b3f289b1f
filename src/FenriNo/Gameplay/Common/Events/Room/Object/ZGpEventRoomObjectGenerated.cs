/*
 * A room object event that names a creator id and room object settings, and copies each into
 * clones through its own Clone call.
 */
using System;
using FenriNo.Settings.Core;
using FenriNo.Settings.Dungeon;

namespace FenriNo.Gameplay.Common.Events.Room.Object
{
    [Serializable]
    public class ZGpEventRoomObjectGenerated : ZGpEventRoomObject
    {
        #region MEMBERS

        public ZGameplayId creatorId;
        public ZRoomObjectBaseSettings settings;
        #endregion // MEMBERS

        #region ICloneable

        protected override void DoCloneMembers(ZGpEventRoomObject toObject)
        {
            ZGpEventRoomObjectGenerated cast = toObject as ZGpEventRoomObjectGenerated;
            if (cast != null)
            {
                // A null creatorId or null settings stays null in the copy instead of being
                // cloned.
                cast.creatorId = (creatorId != null ? creatorId.Clone() as ZGameplayId : null);
                cast.settings = (settings != null ? settings.Clone() as ZRoomObjectBaseSettings : null);
            }
        }
        #endregion // ICloneable
    }
}
