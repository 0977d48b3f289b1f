/*
 * A serializable command that asks for an opponent at a level and carries an optional defence
 * dungeon result. Clone copies the result through its own Clone.
 */
using System;
using FenriNo.AppLogic.Defence.Common.Profile;
using FenriNo.Skeleton.Commands;

namespace FenriNo.Common.Commands
{
    [Serializable]
    public class ZCmdSearchOpponent : ZICommand, ICloneable
    {
        public int level;
        public ZProfileDataDefenceDungeonResult defenceDungeonResult;

        public object Clone()
        {
            return new ZCmdSearchOpponent
            {
                level = level,
                defenceDungeonResult = defenceDungeonResult != null ? defenceDungeonResult.Clone() as ZProfileDataDefenceDungeonResult : null,
            };
        }
    }
}
