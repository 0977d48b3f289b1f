/*
 * Obstacle whose health property returns the first ZHealthComponentSettings in its component list,
 * or null if none was added; DoClone returns a blank instance.
 */
using System;


namespace FenriNo.Settings.Dungeon
{
	/// <summary>
	/// Настройки препятствия "Ваза".
	/// </summary>
	[Serializable]
	public class ZObstacleVaseSettings : ZObstacleBaseSettings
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
			return new ZObstacleVaseSettings ();
		}
		#endregion
	}
}
