/*
 * Adds no fields; the base Clone recreates this type through Activator.
 */
using System;

namespace FenriNo.Gameplay.Common.Events.Bonus
{
    [Serializable]
    public class ZGpEventGpPowerUpUsed : ZGpEventGpPowerUp
    {
    }
}
