/*
 * Serializable settings for one gameplay mode, holding its type, an opponent, dungeon settings and
 * a string context map, with a Clone that copies the nested objects through their own Clone
 * methods.
 */
using System;

using System.Collections.Generic;

using FenriNo.Settings.Core;
using FenriNo.Settings.Dungeon;

namespace FenriNo.Settings.Gameplay
{
    [Serializable]
    public class ZGameplayModeSettings : ICloneable
    {
        public ZGameplayModeType type;
        public ZOpponentSettings opponent;

        public ZDungeonSettings dungeonSettings;
        
        public Dictionary<string, string> context;

        public ZGameplayModeSettings()
        {
            this.context = new Dictionary<string, string>();
        }

        public object Clone()
        {
            var clone = new ZGameplayModeSettings
            {
                type = this.type,
                opponent = this.opponent != null ? this.opponent.Clone() as ZOpponentSettings : null,
                dungeonSettings = this.dungeonSettings != null ? this.dungeonSettings.Clone() as ZDungeonSettings : null,
                context = this.context != null ? new Dictionary<string, string>() : null,
            };
            // Entries with a null or empty key are dropped and null values become empty strings,
            // so the copy can hold fewer entries than the source.
            if (this.context != null)
            {
                foreach (var pair in this.context)
                {
                    if (!string.IsNullOrEmpty(pair.Key))
                    {
                        clone.context[string.Copy(pair.Key)] = string.IsNullOrEmpty(pair.Value) ? string.Empty : string.Copy(pair.Value);
                    }
                }
            }
            return clone;
        }
    }
}
