/*
 * Vader monster settings that add nothing to the base health and attack components.
 */
using System;

namespace FenriNo.Settings.Dungeon
{
    [Serializable]
    public class ZMonsterVaderSettings : ZMonsterBaseSettings
    {
        protected override ZRoomObjectBaseSettings DoClone()
        {
            var clone = new ZMonsterVaderSettings();
            return clone;
        }
    }
}
