/*
 * Command naming a location by id; cloning writes the id into a target of the same type, turning a
 * null or empty id into string.Empty rather than null.
 */
namespace FenriNo.AppLogic.Pve.Common.Profile
{
    using System;
    using FenriNo.AppLogic.Profile.Common;

    [Serializable]
    public class ZProfileCmdPveCompleteLocationsLevels : ZProfileCmd
    {
        public string locationId;

        protected override void DoCloneMembers(ZProfileCmd toObject)
        {
            var toObj = toObject as ZProfileCmdPveCompleteLocationsLevels;
            if (toObj != null)
            {
                toObj.locationId = (string.IsNullOrEmpty(locationId)) ? string.Empty : string.Copy(locationId);
            }
        }
    }
}
