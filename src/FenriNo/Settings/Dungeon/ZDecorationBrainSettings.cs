/*
 * Brain decoration with no fields of its own; the base Clone copies all shared state.
 */
using System;

namespace FenriNo.Settings.Dungeon
{
    [Serializable]
    public class ZDecorationBrainSettings : ZDecorationBaseSettings
    {
        protected override ZRoomObjectBaseSettings DoClone()
        {
            var clone = new ZDecorationBrainSettings();
            return clone;
        }
    }
}
