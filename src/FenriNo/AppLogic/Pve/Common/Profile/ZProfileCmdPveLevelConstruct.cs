/*
 * Command carrying a level number together with a previous star count; cloning copies both
 * integers into a target of the same type and ignores any other target.
 */
namespace FenriNo.AppLogic.Pve.Common.Profile
{
    using System;
    using FenriNo.AppLogic.Profile.Common;

    [Serializable]
    public class ZProfileCmdPveLevelConstruct: ZProfileCmd
    {
        public int pveLevelNo;
        public int previousStars;

        protected override void DoCloneMembers(ZProfileCmd toObject)
        {
            var toObj = toObject as ZProfileCmdPveLevelConstruct;
            if (toObj != null)
            {
                toObj.pveLevelNo = pveLevelNo;
                toObj.previousStars = previousStars;
            }
        }
    }
}
