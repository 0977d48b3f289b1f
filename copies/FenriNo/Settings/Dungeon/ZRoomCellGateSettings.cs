/*
 * Gate cell that stores a ZBorderType; DoClone copies it, and the cell base Clone then copies
 * positionInRoom onto the returned instance.
 */
using System;

using FenriNo.Settings;


namespace FenriNo.Settings.Dungeon
{
	/// <summary>
	/// Ячейка комнаты в стиле ворот.
	/// </summary>
	[Serializable]
	public class ZRoomCellGateSettings : ZRoomCellBaseSettings
	{
		#region exposed fields
		public ZBorderType borderType;
		#endregion

		#region overrides
		protected override ZRoomCellBaseSettings DoClone ()
		{
			return new ZRoomCellGateSettings { borderType = this.borderType };
		}
		#endregion
	}
}
