/*
 * Serializable opponent record with id, name, level and power; Clone copies the strings and turns
 * a null id or name into an empty string.
 */
using System;

namespace FenriNo.Settings.Gameplay
{
    [Serializable]
    public class ZOpponentSettings : ICloneable
    {
        public string id;
        public string name;
        public int level;
        public int power;

        public object Clone()
        {
            return new ZOpponentSettings
            {
                id = string.IsNullOrEmpty(this.id) ? string.Empty : string.Copy(this.id),
                name = string.IsNullOrEmpty(this.name) ? string.Empty : string.Copy(this.name),
                level = this.level,
                power = this.power,
            };
        }
    }
}
