/*
 * Attack component settings holding one integer, which can be read and written through value.
 */
using System;

namespace FenriNo.Settings.Dungeon
{
    [Serializable]
    public class ZAttackComponentSettings : ZRoomObjectComponentSettings
    {
        public int baseValue;

        /// <summary>
        /// The value property is an alias for baseValue; reads and writes go straight to that
        /// field.
        /// </summary>
        public int value { get { return baseValue; } set { baseValue = value; } }

        public override ZRoomObjectComponentSettings Clone()
        {
            var clone = new ZAttackComponentSettings
            {
                baseValue = baseValue
            };
            return clone;
        }
    }
}
