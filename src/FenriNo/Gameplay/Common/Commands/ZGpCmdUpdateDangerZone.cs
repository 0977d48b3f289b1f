/*
 * A serializable command with no fields, so Clone returns a new empty instance because there is
 * nothing to copy.
 */
using System;
using FenriNo.Skeleton.Commands;

namespace FenriNo.Gameplay.Common.Commands
{
    [Serializable]
    public class ZGpCmdUpdateDangerZone : ZICommand, ICloneable
    {
        #region MEMBERS

        #endregion // MEMBERS

        #region ICloneable

        public object Clone()
        {
            return new ZGpCmdUpdateDangerZone();
        }
        #endregion // ICloneable
    }
}
