/*
 * A serializable command that carries a gameplay mode and a list of integer pairs describing
 * dungeon rooms. Clone gives the copy its own list, so adding to or removing from one command's
 * rooms does not change the other's.
 */
using System;
using System.Collections.Generic;
using FenriNo.Settings.Gameplay;
using FenriNo.Skeleton.Commands;

namespace FenriNo.Commands
{
    [Serializable]
    public class ZCmdConstructDungeon : ZICommand, ICloneable
    {
        public List<KeyValuePair<int, int>> rooms;
        public ZGameplayModeType gameplayType;

        public ZCmdConstructDungeon()
        {
            // Starting with an empty list lets callers add rooms without a null check.
            rooms = new List<KeyValuePair<int, int>>();
        }

        public object Clone()
        {
            var cmd = new ZCmdConstructDungeon
            {
                gameplayType = gameplayType,
                rooms = rooms != null ? new List<KeyValuePair<int, int>>() : null,
            };
            if (rooms != null)
            {
                for (var i = 0; i < rooms.Count; ++i)
                {
                    var room = rooms[i];
                    // Each pair is copied in order, so the copy keeps the original room order.
                    cmd.rooms.Add(new KeyValuePair<int, int>(room.Key, room.Value));
                }
            }
            return cmd;
        }
    }
}
