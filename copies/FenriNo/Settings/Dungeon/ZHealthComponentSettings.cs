/*
 * Stores one health number in baseValue; value reads and writes it directly, and Clone returns a
 * separate component with the same number, so editing the clone leaves the source unchanged.
 */
using System;


namespace FenriNo.Settings.Dungeon
{
	/// <summary>
	/// Компонент, хранящий параметры здоровья объекта на карте.
	/// </summary>
	[Serializable]
	public class ZHealthComponentSettings : ZRoomObjectComponentSettings
	{
		public Int32 baseValue;

        public Int32 value
        {
            get { return baseValue; }
            set { baseValue = value; }
        }

        public override ZRoomObjectComponentSettings Clone ()
		{
			return new ZHealthComponentSettings { baseValue = this.baseValue };
		}
    }
}
