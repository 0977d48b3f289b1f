/*
 * Obstacle with no fields of its own; DoClone returns a blank instance, and the base Clone copies
 * the shared fields.
 */
using System;


namespace FenriNo.Settings.Dungeon
{
	/// <summary>
	/// Настройки препятствия "Выход".
	/// </summary>
	[Serializable]
	public class ZObstacleExitSettings : ZObstacleBaseSettings
	{
		#region overrides
		protected override ZRoomObjectBaseSettings DoClone ()
		{
			return new ZObstacleExitSettings ();
		}
		#endregion
	}
}
