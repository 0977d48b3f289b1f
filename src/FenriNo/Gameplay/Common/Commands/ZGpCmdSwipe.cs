/*
 * A serializable swipe command that holds one direction, which Clone copies into a new command by
 * plain assignment.
 */
using System;
using FenriNo.Settings.Core;
using FenriNo.Skeleton.Commands;

namespace FenriNo.Gameplay.Common.Commands
{
    [Serializable]
    public class ZGpCmdSwipe : ZICommand, ICloneable
    {
        #region MEMBERS

        public ZDirection direction;
        #endregion // MEMBERS

        #region ICloneable

        public object Clone()
        {
            return new ZGpCmdSwipe
            {
                direction = this.direction
            };
        }
        #endregion // ICloneable
    }
}
