/*
 * Event carrying the init dialog flag; the clone override copies the flag into a target of the
 * same type and ignores any other target.
 */
namespace FenriNo.AppLogic.Pve.Common.Profile
{
    using System;
    using FenriNo.AppLogic.Profile.Common;

    [Serializable]
    public class ZProfileEventPveInitDialogShowed : ZProfileEvent
    {
        public bool isInitDialogShowed;

        protected override void DoCloneMembers(ZProfileEvent toObject)
        {
            var toObj = toObject as ZProfileEventPveInitDialogShowed;
            if (toObj != null)
            {
                toObj.isInitDialogShowed = isInitDialogShowed;
            }
        }
    }
}
