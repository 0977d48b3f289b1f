/*
 * Portal settings that derive from the room object base directly and add no fields.
 */
using System;
using FenriNo.Settings.Core;

namespace FenriNo.Settings.Dungeon
{
    [Serializable]
    public class ZPortalSettings : ZRoomObjectBaseSettings
    {
        protected override ZRoomObjectBaseSettings DoClone()
        {
            var clone = new ZPortalSettings();
            return clone;
        }
    }
}
