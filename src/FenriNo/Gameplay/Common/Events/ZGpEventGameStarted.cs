/*
 * An event that holds the hero's start position.
 */
using FenriNo.Gameplay.Common.Events.Hero;
using FenriNo.Skeleton.Events;
using FenriNo.Settings.Core;
using System;

namespace FenriNo.Gameplay.Common.Events
{
    [Serializable]
    public class ZGpEventGameStarted : ZIEvent
    {
        //Input data
        public ZVector3 startHeroPosition;

        public object Clone()
        {
            // startHeroPosition is not null-checked, so it must be set before Clone is called.
            return new ZGpEventGameStarted
            {
                startHeroPosition = this.startHeroPosition.Clone()
            };
        }
    }
}
