/*
 * An event pairing an old and a new XP value. Clone copies both integers, and no relation between
 * them is enforced.
 */
using FenriNo.Skeleton.Events;
using System;

namespace FenriNo.Gameplay.Common.Events
{
    [Serializable]
    public class ZGpEventXpChanged : ZIEvent
    {
        //Input data
        public int oldValue;
        public int newValue;

        public object Clone()
        {
            return new ZGpEventXpChanged
            {
                oldValue = this.oldValue,
                newValue = this.newValue
            };
        }
    }
}
