/*
 * Command carrying a PVE level number; its clone override copies that number into the target only
 * when the target is the same command type.
 */
namespace FenriNo.AppLogic.Pve.Common.Profile
{
    using System;
    using FenriNo.AppLogic.Profile.Common;

    [Serializable]
    public class ZProfileCmdPveCompleteCurrentLevel : ZProfileCmd
    {
        public int pveLevelNo;

        protected override void DoCloneMembers(ZProfileCmd toObject)
        {
            var toObj = toObject as ZProfileCmdPveCompleteCurrentLevel;
            if (toObj != null)
            {
                toObj.pveLevelNo = pveLevelNo;
            }
        }
    }
}
