/*
 * Command carrying the init dialog flag; the clone override copies the flag into the target and
 * does nothing when the target is another type.
 */
namespace FenriNo.AppLogic.Pve.Common.Profile
{
    using System;
    using FenriNo.AppLogic.Profile.Common;

    [Serializable]
    public class ZProfileCmdPveConsumeInitDialog : ZProfileCmd
    {
        public bool isInitDialogShowed;

        protected override void DoCloneMembers(ZProfileCmd toObject)
        {
            var toObj = toObject as ZProfileCmdPveConsumeInitDialog;
            if (toObj != null)
            {
                toObj.isInitDialogShowed = isInitDialogShowed;
            }
        }
    }
}
