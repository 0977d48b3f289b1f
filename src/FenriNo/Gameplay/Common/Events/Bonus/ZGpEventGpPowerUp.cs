/*
 * Base for power-up events. Clone builds a fresh instance of the runtime type, copies powerUpType,
 * then calls DoCloneMembers so each subclass copies its own fields.
 */
using System;
using FenriNo.AppLogic.Consumables.Common.Settings;
using FenriNo.Skeleton.Events;

namespace FenriNo.Gameplay.Common.Events.Bonus
{
    [Serializable]
    public class ZGpEventGpPowerUp : ZIEvent
    {
        public ZGpPowerUpType powerUpType;

        public object Clone()
        {
            var clone = CreateInstanceForClone();
            CopyMembers(clone);
            return clone;
        }

        /// <summary>
        /// Activator needs a public parameterless constructor on the runtime subclass, and throws
        /// if there is none.
        /// </summary>
        protected virtual ZGpEventGpPowerUp CreateInstanceForClone()
        {
            return (Activator.CreateInstance(GetType()) as ZGpEventGpPowerUp);
        }

        protected virtual void DoCloneMembers(ZGpEventGpPowerUp toObject)
        {
        }

        private void CopyMembers(ZGpEventGpPowerUp toObject)
        {
            toObject.powerUpType = powerUpType;
            DoCloneMembers(toObject);
        }
    }
}
