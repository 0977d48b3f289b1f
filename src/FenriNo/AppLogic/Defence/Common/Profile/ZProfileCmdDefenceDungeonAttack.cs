/*
 * Profile command that records a dungeon attack with its time and result. Cloning copies the time
 * and deep-copies the result through its own Clone, so a null result stays null.
 */
using System;
using FenriNo.AppLogic.Profile.Common;

namespace FenriNo.AppLogic.Defence.Common.Profile
{
    [Serializable]
    public class ZProfileCmdDefenceDungeonAttack : ZProfileCmd
    {
        public DateTime time;
        public ZProfileDataDefenceDungeonResult result;

        protected override void DoCloneMembers(ZProfileCmd toObject)
        {
            var to = toObject as ZProfileCmdDefenceDungeonAttack;
            if(to != null)
            {
                to.time = time;
                to.result = result != null ? result.Clone() as ZProfileDataDefenceDungeonResult : null;
            }
        }
    }
}
