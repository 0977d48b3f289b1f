/*
 * Summarises a room by its id and counts of monsters and obstacles keyed by class name.
 */
using System;
using System.Collections.Generic;
using FenriNo.Settings.Core;

namespace FenriNo.Settings.Dungeon
{
    [Serializable]
    public class ZRoomSettingsDescription : ZIClonable<ZRoomSettingsDescription>
    {
        public ZGameplayId roomId;

        public Dictionary<string, int> monsters; //Full name of class and count value
        public Dictionary<string, int> obstacles; //Full name of class and count value

        /// <summary>
        /// Both dictionaries start empty, so Clone can iterate them without null checks.
        /// </summary>
        public ZRoomSettingsDescription()
        {
            monsters = new Dictionary<string, int>();
            obstacles = new Dictionary<string, int>();
        }

        /// <summary>
        /// The dictionaries are rebuilt entry by entry, so changing the counts in a clone leaves
        /// the source unchanged.
        /// </summary>
        public ZRoomSettingsDescription Clone()
        {
            var clone = new ZRoomSettingsDescription
            {
                roomId = roomId
            };

            foreach (var kv in monsters)
            {
                // Keys come from a dictionary and are unique, so Add cannot fail on a duplicate
                // here.
                clone.monsters.Add(kv.Key, kv.Value);
            }

            foreach (var kv in obstacles)
            {
                clone.obstacles.Add(kv.Key, kv.Value);
            }

            return clone;
        }
    }
}
