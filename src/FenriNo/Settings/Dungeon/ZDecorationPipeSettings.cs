/*
 * Pipe decoration with no fields of its own; the base Clone copies the shared state.
 */
using System;

namespace FenriNo.Settings.Dungeon
{
    [Serializable]
    public class ZDecorationPipeSettings : ZDecorationBaseSettings
    {
        protected override ZRoomObjectBaseSettings DoClone()
        {
            return new ZDecorationPipeSettings();
        }
    }
}
