/*
 * Obstacle whose attack property returns the first ZAttackComponentSettings in its component list,
 * or null if none was added; DoClone returns a blank instance for Clone.
 */
using System;


namespace FenriNo.Settings.Dungeon
{
	/// <summary>
	/// Настройки препятствия "Огненная ловушка".
	/// </summary>
	[Serializable]
	public class ZObstacleFireTrapSettings : ZObstacleBaseSettings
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
			return new ZObstacleFireTrapSettings ();
		}
		#endregion
	}
}
