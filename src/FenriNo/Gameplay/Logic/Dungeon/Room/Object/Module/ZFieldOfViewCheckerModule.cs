/*
 * Reports whether the owner lies within another object's field of view; an object without a
 * ZFieldOfViewModule is treated as seeing it.
 */
using FenriNo.Gameplay.Logic.Core;

namespace FenriNo.Gameplay.Logic.Dungeon.Room.Object.Module
{
	public class ZFieldOfViewCheckerModule : ZRoomObjectModuleBase<ZRoomObject>
	{
		public bool CheckIfInFieldOfView(ZRoomObject checkableObject)
		{
			var fieldOfViewModule = checkableObject.GetComponent<ZFieldOfViewModule>();
			return (fieldOfViewModule == null) || fieldOfViewModule.IsInFieldOfView(roomObject);
		}
    }
}
