/*
 * Skull cage decoration with no fields of its own; the base Clone copies the shared object state.
 */
using System;
using FenriNo.Settings.Dungeon;

namespace FenriNo.Settings.Dungeon
{
    [Serializable]
    public class ZDecorationSkullCageSettings : ZDecorationBaseSettings
    {
        protected override ZRoomObjectBaseSettings DoClone()
        {
            return new ZDecorationSkullCageSettings();
        }
    }
}
