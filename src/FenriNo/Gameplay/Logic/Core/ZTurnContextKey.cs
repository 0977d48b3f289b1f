/*
 * Key names shared by every reader and writer of ZTurnContext values.
 */
namespace FenriNo.Gameplay.Logic.Core
{
    public static class ZTurnContextKey
    {
        public static readonly string gpEvents = "gameplay_events";
        public static readonly string direction = "direction";
        public static readonly string hero = "hero";
        public static readonly string dungeon = "dungeon";
        public static readonly string room = "room";
        public static readonly string session = "session";
        public static readonly string roomChanged = "room_changed";
        public static readonly string positionX = "position_x";
        /// <summary>
        /// The stored name uses a capital Y. Dictionary keys compare case-sensitively by default,
        /// so code should use this field rather than typing the name by hand.
        /// </summary>
        public static readonly string positionY = "position_Y";
        public static readonly string hammerObjectId = "hammered_object_id";
    }
}
