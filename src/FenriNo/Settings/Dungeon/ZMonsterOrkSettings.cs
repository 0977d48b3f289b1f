/*
 * Ork monster settings that add nothing to the base monster's health and attack components.
 */
using System;
using FenriNo.Settings.Core;

namespace FenriNo.Settings.Dungeon
{
    [Serializable]
    public class ZMonsterOrkSettings : ZMonsterBaseSettings
    { 
        protected override ZRoomObjectBaseSettings DoClone()
        {
            var clone = new ZMonsterOrkSettings();
            return clone;
        }
    }
}
