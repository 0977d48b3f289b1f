/*
 * A serializable event carrying the gameplay mode settings of a found opponent. Clone copies those
 * settings through their own Clone.
 */
using System;
using FenriNo.Settings.Gameplay;
using FenriNo.Skeleton.Events;

namespace FenriNo.Common.Events
{
    [Serializable]
    public class ZEventOpponentFound : ZIEvent, ICloneable
    {
        public ZGameplayModeSettings gameplayModeSettings;

        public object Clone()
        {
            return new ZEventOpponentFound
            {
                gameplayModeSettings = gameplayModeSettings != null ? gameplayModeSettings.Clone() as ZGameplayModeSettings : null,
            };
        }
    }
}
