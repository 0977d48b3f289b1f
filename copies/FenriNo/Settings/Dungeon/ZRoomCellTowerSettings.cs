/*
 * Tower cell whose only own field picks one of three TowerType values; DoClone copies it, then the
 * cell base Clone copies positionInRoom onto the result.
 */
using System;

using FenriNo.Settings;


namespace FenriNo.Settings.Dungeon
{
	/// <summary>
	/// Ячейка комнаты в стиле высокой башни.
	/// </summary>
	[Serializable]
	public class ZRoomCellTowerSettings : ZRoomCellBaseSettings
	{
		#region Inner types
		public enum TowerType
		{
			Big,
			Small,
			Fire
		}
		#endregion


		#region exposed fields
		public TowerType towerType;
		#endregion

		#region overrides
		protected override ZRoomCellBaseSettings DoClone ()
		{
			return new ZRoomCellTowerSettings { towerType = this.towerType };
		}
		#endregion
	}
}
