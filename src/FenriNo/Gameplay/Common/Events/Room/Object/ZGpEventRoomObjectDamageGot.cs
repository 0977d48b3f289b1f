/*
 * An abstract room object event that carries an attacker id, attacker and target positions, and a
 * damage amount, all copied by the clone hook.
 */
using System;
using FenriNo.Settings.Core;

namespace FenriNo.Gameplay.Common.Events.Room.Object
{
    [Serializable]
    public abstract class ZGpEventRoomObjectDamageGot : ZGpEventRoomObject
    {
        #region MEMBERS

        public ZGameplayId attackerId;
        public ZVector3 attackerPosition;
        public ZVector3 targetPosition;
        public int damage;
        #endregion // MEMBERS

        #region ICloneable

        protected override void DoCloneMembers(ZGpEventRoomObject toObject)
        {
            ZGpEventRoomObjectDamageGot cast = toObject as ZGpEventRoomObjectDamageGot;
            if (cast != null)
            {
                // Each reference field goes through its own Clone, with null kept as null, and
                // damage is copied as a plain value.
                cast.attackerId = (attackerId != null ? attackerId.Clone() as ZGameplayId : null);
                cast.attackerPosition = (attackerPosition != null ? attackerPosition.Clone() as ZVector3 : null);
                cast.targetPosition = (targetPosition != null ? targetPosition.Clone() as ZVector3 : null);
                cast.damage = damage;
            }
        }
        #endregion // ICloneable
    }
}
