/*
 * Serializable room table whose rows map a range of room numbers to a room level and per-object
 * hit chances, read through the GetSettings extension during bot exploration.
 */
using System;
using System.Collections.Generic;
using FenriNo.Settings.Core;

namespace FenriNo.AppLogic.Bot.Opponent.Common.Settings
{
    [Serializable]
    public class ZBotOpponentRoomSettings
    {
        public int roomLevel;
        /// <summary>
        /// Keyed by monster or obstacle id; each value is compared with a uniform roll, after skill
        /// lowering, to decide whether one object of that id hits the bot.
        /// </summary>
        public Dictionary<string, float> objectsProbabilities;

        public ZBotOpponentRoomSettings()
        {
            objectsProbabilities = new Dictionary<string, float>();
        }
    }

    [Serializable]
    public class ZBotOpponentRoomsTableItemSettings
    {
        public ZRange<int> roomsRange;
        public ZBotOpponentRoomSettings attackSettings;
    }

    [Serializable]
    public class ZBotOpponentRoomsTableSettings
    {
        public List<ZBotOpponentRoomsTableItemSettings> items;

        public ZBotOpponentRoomsTableSettings()
        {
            items = new List<ZBotOpponentRoomsTableItemSettings>();            
        }
    }
}
