/*
 * Serializable power-up events derived from ZGpEventGpPowerUp. Only the targets-calculated event
 * carries data: the candidate target ids and the room index.
 */
using System;
using System.Collections.Generic;
using FenriNo.Settings.Core;

namespace FenriNo.Gameplay.Common.Events.Bonus
{
    [Serializable]
    public class ZGpEventGpPowerUpAvailableTargetsCalculated : ZGpEventGpPowerUp
    {
        public List<ZGameplayId> targets;
        public int roomIndex;
    }

    [Serializable]
    public class ZGpEventGpPowerUpEffectFinished : ZGpEventGpPowerUp
    {
    }

    [Serializable]
    public class ZGpEventGpPowerUpUsed : ZGpEventGpPowerUp
    {
    }
}
