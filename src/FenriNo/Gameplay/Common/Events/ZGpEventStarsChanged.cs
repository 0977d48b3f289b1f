/*
 * An event pairing an old and a new stars value. Clone copies both integers, and no relation
 * between them is enforced.
 */
using FenriNo.Skeleton.Events;
using System;

namespace FenriNo.Gameplay.Common.Events
{
    [Serializable]
    public class ZGpEventStarsChanged : ZIEvent
    {
        //Input data
        public int oldValue;
        public int newValue;

        public object Clone()
        {
            return new ZGpEventStarsChanged
            {
                oldValue = this.oldValue,
                newValue = this.newValue
            };
        }
    }
}
