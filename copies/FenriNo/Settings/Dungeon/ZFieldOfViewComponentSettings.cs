using System;


namespace FenriNo.Settings.Dungeon
{
	/// <summary>
	/// Компонент, хранящий зону видимости объекта на экране.
	/// </summary>
	[Serializable]
	public class ZFieldOfViewComponentSettings : ZRoomObjectComponentSettings
	{
		public Int32 baseValue;


        /// <summary>
        /// Read-only alias for baseValue; to change it, write baseValue.
        /// </summary>
        public Int32 value
        {
			get { return baseValue; }
        }

		public override ZRoomObjectComponentSettings Clone ()
		{
			// Copies only baseValue, which holds all of this component's state.
			return new ZFieldOfViewComponentSettings { baseValue = this.baseValue };
		}
	}
}
