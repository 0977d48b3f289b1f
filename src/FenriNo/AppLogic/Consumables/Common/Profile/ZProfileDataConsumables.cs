/*
 * Serializable snapshot of a profile's consumables. It holds gold and gems counts, key state,
 * per-power-up counts and per-key chip counts, and supports a deep Clone.
 */
using System;
using System.Collections.Generic;
using FenriNo.AppLogic.Consumables.Common.Settings;

namespace FenriNo.AppLogic.Consumables.Common.Profile
{
    [Serializable]
    public class ZProfileDataConsumables : ICloneable
    {
        public int gold;
        public int gems;
        public ZProfileDataKeys keys;
        public Dictionary<ZGpPowerUpType, int> powerUps;
        public Dictionary<string, int> chips;
        

        public ZProfileDataConsumables()
        {
            keys = new ZProfileDataKeys(); 
            powerUps = new Dictionary<ZGpPowerUpType, int>();
            chips = new Dictionary<string, int>();
        }

        /// <summary>
        /// Builds a new object whose dictionaries and keys object are not shared with this one.
        /// Chip entries with an empty key are left out, while power-up entries are copied
        /// unchanged. keys must be non-null or keys.Clone() throws.
        /// </summary>
        public object Clone()
        {
            ZProfileDataConsumables copy = new ZProfileDataConsumables();
            copy.gems = gems;
            copy.gold = gold;
            copy.keys = keys.Clone() as ZProfileDataKeys;
            foreach (var kvp in chips)
            {
                if(!string.IsNullOrEmpty(kvp.Key))
                {
                    copy.chips[string.Copy(kvp.Key)] = kvp.Value;
                }
            }
            foreach (var kvp in powerUps)
            {
                copy.powerUps[kvp.Key] = kvp.Value;
            }
            return copy;
        }        
    }
}
