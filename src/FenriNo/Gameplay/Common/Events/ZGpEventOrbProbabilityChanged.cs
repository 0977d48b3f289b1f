/*
 * An event pairing an old and a new orb probability. Clone copies both floats, and no relation
 * between them is enforced.
 */
using FenriNo.Skeleton.Events;
using System;

namespace FenriNo.Gameplay.Common.Events
{
    [Serializable]
    public class ZGpEventOrbProbabilityChanged : ZIEvent
    {
        //Input data
        public float oldValue;
        public float newValue;

        public object Clone()
        {
            return new ZGpEventOrbProbabilityChanged
            {
                oldValue = this.oldValue,
                newValue = this.newValue
            };
        }
    }
}
