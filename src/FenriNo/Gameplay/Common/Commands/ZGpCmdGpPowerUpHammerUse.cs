/*
 * A power-up use command that names one target id, which the base class hook fills in during
 * cloning.
 */
using System;
using FenriNo.Settings.Core;

namespace FenriNo.Gameplay.Common.Commands
{
    [Serializable]
    public class ZGpCmdGpPowerUpHammerUse : ZGpCmdGpPowerUpUse
    {
        #region MEMBERS

        public ZGameplayId targetId;
        #endregion // MEMBERS

        #region ICloneable

        protected override void DoCloneMembers(ZGpCmdGpPowerUpUse toObject)
        {
            ZGpCmdGpPowerUpHammerUse cast = toObject as ZGpCmdGpPowerUpHammerUse;
            if (cast != null)
            {
                // A null targetId stays null; otherwise the copy gets targetId's own Clone.
                cast.targetId = (targetId != null ? targetId.Clone() as ZGameplayId : null);
            }
        }
        #endregion // ICloneable
    }
}
