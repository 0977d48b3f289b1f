/*
 * Obstacle whose attack property returns the first ZAttackComponentSettings in its component list,
 * or null if none was added; DoClone returns a blank instance.
 */
using System;


namespace FenriNo.Settings.Dungeon
{
	/// <summary>
	/// Настройки препятствия "Огненный шар".
	/// </summary>
	[Serializable]
	public class ZObstacleFireBallSettings : ZObstacleBaseSettings
	{
		#region properties
		public ZAttackComponentSettings attack
        {
        	get
        	{
				return GetComponent<ZAttackComponentSettings> ();
        	}
        }
		#endregion

		#region overrides
		protected override ZRoomObjectBaseSettings DoClone ()
		{
			return new ZObstacleFireBallSettings ();
		}
		#endregion
	}
}
