/*
 * A serializable command that carries one dungeon id and can clone itself.
 */
using System;
using FenriNo.Settings.Core;
using FenriNo.Skeleton.Commands;

namespace FenriNo.Gameplay.Common.Commands
{
    [Serializable]
    public class ZGpCmdGameEnd : ZICommand, ICloneable
    {
        #region MEMBERS

        public ZGameplayId dungeonId;
        #endregion // MEMBERS

        #region ICloneable

        public object Clone()
        {
            // The copy gets dungeonId's own Clone, and a null dungeonId stays null instead of
            // being cloned.
            return new ZGpCmdGameEnd
            {
                dungeonId = (dungeonId != null ? dungeonId.Clone() as ZGameplayId : null)
            };
        }
        #endregion // ICloneable
    }
}
