/*
 * A power-up use command that also carries a list of target ids, which the base class's
 * DoCloneMembers hook clones.
 */
using System;
using System.Collections.Generic;
using FenriNo.Settings.Core;

namespace FenriNo.Gameplay.Common.Commands
{
    [Serializable]
    public class ZGpCmdGpPowerUpBlizzardUse : ZGpCmdGpPowerUpUse
    {
        #region MEMBERS

        public List<ZGameplayId> targets;
        #endregion // MEMBERS

        #region ICloneable

        protected override void DoCloneMembers(ZGpCmdGpPowerUpUse toObject)
        {
            ZGpCmdGpPowerUpBlizzardUse cast = toObject as ZGpCmdGpPowerUpBlizzardUse;
            if (cast != null)
            {
                // A null list stays null. Otherwise each entry is cloned in order and null entries
                // are kept, so [a, null] becomes [a', null] with the same count and order.
                cast.targets = (targets != null ? new List<ZGameplayId>() : null);
                if (targets != null)
                {
                    foreach (ZGameplayId gpId in targets)
                    {
                        cast.targets.Add(gpId != null ? gpId.Clone() as ZGameplayId : null);
                    }
                }
            }
        }
        #endregion // ICloneable
    }
}
