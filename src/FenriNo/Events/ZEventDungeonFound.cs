/*
 * A serializable event carrying the gameplay mode settings of a found dungeon. Clone copies those
 * settings through their own Clone.
 */
using System;
using FenriNo.Settings.Gameplay;
using FenriNo.Skeleton.Events;

namespace FenriNo.Events
{
    [Serializable]
    public class ZEventDungeonFound : ZIEvent, ICloneable
    {
        public ZGameplayModeSettings gameplayModeSettings;

        public object Clone()
        {
            return new ZEventDungeonFound
            {
                gameplayModeSettings = gameplayModeSettings != null ? gameplayModeSettings.Clone() as ZGameplayModeSettings : null,
            };
        }
    }
}
