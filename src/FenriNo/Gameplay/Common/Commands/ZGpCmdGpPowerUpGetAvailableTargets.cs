/*
 * A power-up command with no fields of its own, so cloning copies only powerUpType.
 */
using System;

namespace FenriNo.Gameplay.Common.Commands
{
    [Serializable]
    public class ZGpCmdGpPowerUpGetAvailableTargets : ZGpCmdGpPowerUpUse
    {
        #region MEMBERS

        #endregion // MEMBERS

        #region ICloneable
        #endregion // ICloneable
    }
}
