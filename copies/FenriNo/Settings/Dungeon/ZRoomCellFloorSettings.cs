/*
 * Floor cell that stores a ZFloorType; DoClone copies it, and the cell base Clone then copies
 * positionInRoom onto the returned instance.
 */
using System;

using FenriNo.Settings;


namespace FenriNo.Settings.Dungeon
{
	/// <summary>
	/// Обычная ячейка комнаты.
	/// </summary>
	[Serializable]
	public class ZRoomCellFloorSettings : ZRoomCellBaseSettings
	{
		#region exposed fields
		public ZFloorType floorType;
		#endregion

		#region overrides
		protected override ZRoomCellBaseSettings DoClone ()
		{
			return new ZRoomCellFloorSettings { floorType = this.floorType };
		}
		#endregion
	}
}
