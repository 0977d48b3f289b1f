/*
 * Stores one attack number in baseValue, which value reads and writes directly; Clone returns a
 * new component holding the same number.
 */
using System;


namespace FenriNo.Settings.Dungeon
{
	[Serializable]
	public class ZAttackComponentSettings : ZRoomObjectComponentSettings
	{
		public Int32 baseValue;

        public Int32 value
        {
            get { return baseValue; }
            set { baseValue = value; }
        }

		public override ZRoomObjectComponentSettings Clone ()
		{
			return new ZAttackComponentSettings { baseValue = this.baseValue };
		}
	}
}
