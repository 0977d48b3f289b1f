/*
 * Base serializable command for using a power-up. Clone builds an instance of the runtime type,
 * copies powerUpType, and then lets subclasses copy their own fields through DoCloneMembers.
 */
using System;
using FenriNo.AppLogic.Consumables.Common.Settings;
using FenriNo.Skeleton.Commands;

namespace FenriNo.Gameplay.Common.Commands
{
    [Serializable]
    public class ZGpCmdGpPowerUpUse : ZICommand, ICloneable
    {
        #region MEMBERS

        public ZGpPowerUpType powerUpType;
        #endregion // MEMBERS

        #region ICloneable

        public object Clone()
        {
            ZGpCmdGpPowerUpUse ret = CreateInstanceForClone();
            CopyMembers(ret);
            return (ret);
        }

        protected virtual ZGpCmdGpPowerUpUse CreateInstanceForClone()
        {
            // Activator.CreateInstance needs a public parameterless constructor on the runtime
            // type or it throws, so a subclass without one must override this method.
            return (Activator.CreateInstance(GetType()) as ZGpCmdGpPowerUpUse);
        }

        /// <summary>
        /// Empty hook that runs after powerUpType has already been copied onto the target.
        /// </summary>
        protected virtual void DoCloneMembers(ZGpCmdGpPowerUpUse toObject)
        {
        }

        private void CopyMembers(ZGpCmdGpPowerUpUse toObject)
        {
            toObject.powerUpType = this.powerUpType;
            DoCloneMembers(toObject);
        }
        #endregion // ICloneable
    }
}
