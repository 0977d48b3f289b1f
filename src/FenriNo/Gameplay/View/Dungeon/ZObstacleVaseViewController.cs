/*
 * A vase obstacle view with no behaviour beyond its base. Its initialisation only renames the
 * GameObject to a name that includes its position in the room.
 */
using FenriNo.Gameplay.View.Ext;
using FenriNo.Settings.Dungeon;
using UnityEngine;
using FenriNo.Common.Utils;
using FenriNo.Gameplay.Common.Events.Dungeon.Room;
using FenriNo.Gameplay.Common.Events.Room.Object;
using FenriNo.Settings.Core;
using FenriNo.Settings.Mode;
using FenriNo.Skeleton.Events;
using FenriNo.Skeleton.Messages;

namespace FenriNo.Gameplay.View.Dungeon
{
	public class ZObstacleVaseViewController : ZObstacleBaseViewController<ZObstacleVaseSettings>
	{
		#region ZRoomItemViewController implementation

		protected override void DoInit(ZObstacleVaseSettings settings)
		{
			gameObject.name = string.Format("vase_{0}", settings.positionInRoom);
		}

		#endregion
	}
}
