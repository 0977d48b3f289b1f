/*
 * Slime monster settings that add nothing to the base monster's health and attack components.
 */
using System;
using FenriNo.Settings.Core;

namespace FenriNo.Settings.Dungeon
{
    [Serializable]
    public class ZMonsterSlimeSettings : ZMonsterBaseSettings
    {
        protected override ZRoomObjectBaseSettings DoClone()
        {
            var clone = new ZMonsterSlimeSettings();
            return clone;
        }
    }
}
