using System;


namespace FenriNo.Settings.Dungeon
{
	/// <summary>
	/// Пустая ячейка комнаты. Пример использования - вырезы в комнате.
	/// </summary>
	[Serializable]
	public class ZRoomCellHoleSettings : ZRoomCellBaseSettings
	{
		#region overrides
		/// <summary>
		/// Has no fields of its own, so a bare instance is enough.
		/// </summary>
		protected override ZRoomCellBaseSettings DoClone ()
		{
			return new ZRoomCellHoleSettings ();
		}
		#endregion
	}
}
