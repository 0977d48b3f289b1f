/*
 * Per-room exploration settings: a skin index, a map rarity, amounts of gold and orbs, and level
 * tables for monsters and obstacles.
 */
using System;
using System.Collections.Generic;

namespace FenriNo.Settings.Dungeon
{
    [Serializable]
    public class ZRoomExplorationSettings
    {
        public int skin;

        public int mapRarity;

        public int gold;
        public int orbs;

        public Dictionary<string, int> monstersLevels; //key is full name of type
        public Dictionary<string, int> obstaclesLevels; //key is full name of type

        /// <summary>
        /// Fresh settings have mapRarity 1, all other numbers at 0 and two empty level
        /// dictionaries, so lookups never see null.
        /// </summary>
        public ZRoomExplorationSettings()
        {
            mapRarity = 1;
            skin = 0;
            gold = 0;
            orbs = 0;
            monstersLevels = new Dictionary<string, int>();
            obstaclesLevels = new Dictionary<string, int>();
        }
    }
}
