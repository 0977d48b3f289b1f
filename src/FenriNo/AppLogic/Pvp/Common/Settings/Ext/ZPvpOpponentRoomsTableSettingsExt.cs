/*
 * Finds the attack settings for a PvP room by reading a room number out of its id and matching it
 * against the table's inclusive number ranges.
 */
using System;
using FenriNo.Settings.Core;
using FenriNo.AppLogic.Pvp.Common.Settings;
using FenriNo.AppLogic.Settings.Common;

namespace FenriNo.AppLogic.Pvp.Common.Settings.Ext
{
	public static class ZPvpOpponentRoomsTableSettingsExt
	{
		public static ZPvpOpponentRoomSettings GetSettings(this ZPvpOpponentRoomsTableSettings roomsTableSettings, ZGameplayId roomId)
		{
			ZPvpOpponentRoomSettings settings = null;
			// The room number is the text after the first underscore, so "room_7" gives 7; an id
			// with no underscore or a non-numeric part makes this line throw.
			int roomNumber = int.Parse(roomId.value.Split('_')[1]);
			foreach (ZPvpOpponentRoomsTableItemSettings item in roomsTableSettings.items)
			{
				if (roomNumber >= item.roomsRange.min && roomNumber <= item.roomsRange.max)
				{
					settings = item.attackSettings;
					break;
				}
			}
			// An unmatched number falls back to the first table row, so null is returned only when
			// the table is empty.
			if (settings == null && roomsTableSettings.items.Count > 0)
			{
				settings = roomsTableSettings.items[0].attackSettings;            
			}
			return settings;
		}
	}
}
