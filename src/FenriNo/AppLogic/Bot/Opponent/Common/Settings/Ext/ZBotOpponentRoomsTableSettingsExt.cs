/*
 * Maps a room id to the bot's room settings by parsing its room number and matching it against the
 * table's inclusive ranges.
 */
using FenriNo.Settings.Core;

namespace FenriNo.AppLogic.Bot.Opponent.Common.Settings.Ext
{
	public static class ZBotOpponentRoomsTableSettingsExt
	{
		public static ZBotOpponentRoomSettings GetSettings( this ZBotOpponentRoomsTableSettings roomsTableSettings, ZGameplayId roomId )
		{
            ZBotOpponentRoomSettings roomSettings = null;
            // The id needs an integer as its second underscore-separated part, so "x_7" gives 7;
            // otherwise indexing or int.Parse throws.
            string[] values = roomId.value.Split('_');
            int number = int.Parse(values[1]);
			foreach(var item in roomsTableSettings.items)
            {
                if (number >= item.roomsRange.min && number <= item.roomsRange.max)
                {
                    roomSettings = item.attackSettings;
                    break;
                }
            }
			
			// When no range matches, the first row is used, so null comes back only for an empty
			// table.
			if (roomSettings == null && roomsTableSettings.items.Count > 0)
			{
                roomSettings = roomsTableSettings.items[0].attackSettings;
			}

			return roomSettings;
		}
	}
}
