/*
 * Flycatcher decoration with no fields of its own; the base Clone copies shared state.
 */
using System;

namespace FenriNo.Settings.Dungeon
{
    [Serializable]
    public class ZDecorationFlycatcherSettings : ZDecorationBaseSettings
    {
        protected override ZRoomObjectBaseSettings DoClone()
        {
            return new ZDecorationFlycatcherSettings();
        }
    }
}
