/*
 * Gives a hero a square field of view centred on its own position. Attaching this module to any
 * object that is not a ZHero fails in the base class cast.
 */
using FenriNo.Settings.Core;

namespace FenriNo.Gameplay.Logic.Dungeon.Room.Object.Module
{
	public class ZFieldOfViewModule : ZRoomObjectModuleBase<ZHero>
	{

		public int GetCurrentRoomIndex()
		{
			return roomObject.currentRoomIndex;
		}

		public bool IsInFieldOfView(ZRoomObject targetRoomObject)
		{
			return IsPointInFiledOfView(targetRoomObject.transform.positionInRoom);
		}

		/// <summary>
		/// Inclusive square of half-width fieldOfViewDistance; only x and y are compared. Example:
		/// hero at (5,5) with distance 2 sees x and y from 3 to 7, so (7,3) is visible but (8,5) is
		/// not. The result is false whenever the hero has no current cell.
		/// </summary>
		public bool IsPointInFiledOfView(ZVector3 position)
		{
			if (roomObject.transform.currentCell == null)
			{
				return false;
			}

			if (position.x <= roomObject.transform.positionInRoom.x + roomObject.fieldOfViewDistance &&
				position.x >= roomObject.transform.positionInRoom.x - roomObject.fieldOfViewDistance &&
				position.y <= roomObject.transform.positionInRoom.y + roomObject.fieldOfViewDistance &&
				position.y >= roomObject.transform.positionInRoom.y - roomObject.fieldOfViewDistance
				)
			{
				return true;
			}

			return false;
		}
	}
}
