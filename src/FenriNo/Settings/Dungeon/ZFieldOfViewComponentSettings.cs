/*
 * Field-of-view component settings holding one integer, which can be read through value but not
 * set.
 */
using System;

namespace FenriNo.Settings.Dungeon
{
    [Serializable]
    public class ZFieldOfViewComponentSettings : ZRoomObjectComponentSettings
    {
        public int baseValue;

        /// <summary>
        /// A read-only alias of baseValue, so callers change the value only through the field
        /// itself.
        /// </summary>
        public int value { get { return baseValue; } }

        public override ZRoomObjectComponentSettings Clone()
        {
            var clone = new ZFieldOfViewComponentSettings
            {
                baseValue = baseValue
            };
            return clone;
        }
    }
}
