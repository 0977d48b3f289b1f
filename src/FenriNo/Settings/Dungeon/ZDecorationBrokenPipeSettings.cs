/*
 * Broken pipe decoration with no fields of its own; the base Clone copies shared state.
 */
using System;

namespace FenriNo.Settings.Dungeon
{
    [Serializable]
    public class ZDecorationBrokenPipeSettings : ZDecorationBaseSettings
    {
        protected override ZRoomObjectBaseSettings DoClone()
        {
            return new ZDecorationBrokenPipeSettings();
        }
    }
}
