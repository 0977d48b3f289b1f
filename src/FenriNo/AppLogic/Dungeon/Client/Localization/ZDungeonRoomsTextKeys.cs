/*
 * Holds string constants for the ok, add and change room button labels on the dungeon screen and
 * for a change room popup.
 */
namespace FenriNo.AppLogic.Dungeon.Client.Localization
{
    public static class ZDungeonRoomsTextKeys
    {
        public const string dungeonScreenRoomButtonOkText = "dungeon_screen_room_button_ok_text";
        public const string dungeonScreenRoomButtonAddText = "dungeon_screen_room_button_add_text";
        public const string dungeonScreenRoomButtonChangeText = "dungeon_screen_room_button_change_text";
        /// <summary>
        /// These popup values use a change_room_ prefix with no popup segment.
        /// </summary>
        public const string changeRoomPopupHeader = "change_room_header";
        public const string changeRoomPopupText = "change_room_text";
    }
}
