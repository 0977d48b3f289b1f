using System.Collections.Generic;
using FenriNo.AppLogic.Consumables.Common.Settings;
using FenriNo.Skeleton.Events;

namespace FenriNo.Gameplay.Logic.PowerUp
{
    /// <summary>
    /// A power-up used during a run. Apply changes the room and returns the events of what it did.
    /// </summary>
    public interface ZIGpPowerUp
    {
        ZGpPowerUpType type { get; }

        List<ZIEvent> Apply();
    }
}
