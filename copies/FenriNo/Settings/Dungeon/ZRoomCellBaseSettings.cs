using System;

using FenriNo.Settings.Core;


namespace FenriNo.Settings.Dungeon
{
	/// <summary>
	/// Базовый класс ячейки комнаты (обычное поле, ворота, башня и т.д.).
	/// </summary>
	[Serializable]
	public abstract class ZRoomCellBaseSettings : ZIClonable<ZRoomCellBaseSettings>
	{
		#region exposed fields
		/// <summary>
		/// Cloned in Clone so the copy never shares the source position object.
		/// </summary>
		public ZVector3 positionInRoom;
		#endregion

		#region ICloneable
		/// <summary>
		/// The subclass copies its own fields in DoClone; this base step then sets the position.
		/// </summary>
		public ZRoomCellBaseSettings Clone ()
		{
			var o = DoClone ();

			o.positionInRoom = this.positionInRoom.Clone ();

			return o;
		}
		#endregion

		/// <summary>
		/// Must return a new instance of the concrete type with its own fields copied.
		/// </summary>
		protected abstract ZRoomCellBaseSettings DoClone ();
	}
}
