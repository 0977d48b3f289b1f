/*
 * Health component settings holding one integer, which can be read and written through value.
 */
using System;

namespace FenriNo.Settings.Dungeon
{
    [Serializable]
    public class ZHealthComponentSettings : ZRoomObjectComponentSettings
    {
        public int baseValue;
        
        /// <summary>
        /// The value property is an alias for baseValue; setting it changes the field that Clone
        /// copies.
        /// </summary>
        public int value { get { return baseValue; } set { baseValue = value; } }

        public override ZRoomObjectComponentSettings Clone()
        {
            var clone = new ZHealthComponentSettings
            {
                baseValue = baseValue
            };
            return clone;
        }
    }
}
