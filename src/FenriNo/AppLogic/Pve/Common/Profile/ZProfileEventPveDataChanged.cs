/*
 * Event carrying a full PVE profile snapshot and an initiator string; cloning deep-copies the
 * profile through ZProfileDataPve.Clone, keeps a null profile null and turns a null initiator into
 * string.Empty.
 */
namespace FenriNo.AppLogic.Pve.Common.Profile
{
    using System;
    using FenriNo.AppLogic.Profile.Common;

    [Serializable]
    public class ZProfileEventPveDataChanged : ZProfileEvent
    {
        public ZProfileDataPve  data;
        public string           initiator;

        protected override void DoCloneMembers(ZProfileEvent toObject)
        {
            var toObj = toObject as ZProfileEventPveDataChanged;
            if (toObj != null)
            {
                toObj.initiator = (string.IsNullOrEmpty(initiator)) ? string.Empty : string.Copy(initiator);
                toObj.data = (data != null) ? data.Clone() as ZProfileDataPve : null;
            }
        }
    }
}
