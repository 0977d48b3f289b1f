/*
 * Obstacle whose health property returns the first ZHealthComponentSettings in its component list,
 * or null if none was added; DoClone returns a blank instance.
 */
using System;


namespace FenriNo.Settings.Dungeon
{
	/// <summary>
	/// Настройки препятствия "Бочка".
	/// </summary>
	[Serializable]
	public class ZObstacleBarrelSettings : ZObstacleBaseSettings
	{
		#region properties
		public ZHealthComponentSettings health
        {
        	get
        	{
				return GetComponent<ZHealthComponentSettings> ();
        	}
        }
		#endregion

		#region overrides
		protected override ZRoomObjectBaseSettings DoClone ()
		{
			return new ZObstacleBarrelSettings ();
		}
		#endregion
	}
}
