using System;


namespace FenriNo.Settings.Dungeon
{
	/// <summary>
	/// Базовый класс дикорации комнаты.
	/// </summary>
	[Serializable]
	public abstract class ZDecorationBaseSettings : ZRoomObjectBaseSettings
	{
		#region overrides
		/// <summary>
		/// Kept abstract so every concrete decoration has to supply its own instance.
		/// </summary>
		protected abstract override ZRoomObjectBaseSettings DoClone ();
		#endregion
	}
}
