/*
 * Adds no fields; the base Clone still returns this exact type.
 */
using System;

namespace FenriNo.Gameplay.Common.Events.Bonus
{
    [Serializable]
    public class ZGpEventGpPowerUpEffectFinished : ZGpEventGpPowerUp
    {
    }
}
