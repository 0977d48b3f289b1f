/*
 * Empty abstract base that groups obstacle settings under the room-object base.
 */
using System;


namespace FenriNo.Settings.Dungeon
{
	[Serializable]
	public abstract class ZObstacleBaseSettings : ZRoomObjectBaseSettings
	{
	}
}
