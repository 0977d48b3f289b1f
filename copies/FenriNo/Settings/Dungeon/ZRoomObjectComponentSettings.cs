using System;

using FenriNo.Settings.Core;


namespace FenriNo.Settings.Dungeon
{
	/// <summary>
	/// Базовый класс компонента с настройками объекта на карте.
	/// </summary>
	[Serializable]
	public abstract class ZRoomObjectComponentSettings : ZIClonable<ZRoomObjectComponentSettings>
	{
		/// <summary>
		/// Every component must return an independent copy; room objects clone their lists through
		/// this.
		/// </summary>
		public abstract ZRoomObjectComponentSettings Clone ();
	}
}
