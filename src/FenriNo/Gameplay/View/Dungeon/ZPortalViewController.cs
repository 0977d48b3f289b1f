/*
 * A portal object view whose initialisation only renames its GameObject to include its room
 * position. Hiding and deactivation come from the base item controller; the portal room module
 * uses them.
 */
using FenriNo.Common.Utils;
using FenriNo.Gameplay.Common.Events.Dungeon.Room;
using FenriNo.Gameplay.Common.Events.Room.Object;
using FenriNo.Gameplay.View.Ext;
using FenriNo.Settings.Dungeon;
using UnityEngine;

namespace FenriNo.Gameplay.View.Dungeon
{
	public class ZPortalViewController : ZRoomObjectBaseViewController<ZPortalSettings>
	{
		#region ZRoomItemViewController implementation

		protected override void DoInit(ZPortalSettings settings)
		{
			gameObject.name = string.Format("portal_{0}", settings.positionInRoom);
		}

		#endregion
	}
}
