/*
 * Event carrying an error string. DoCloneMembers copies the string into a target of the same type.
 */
using System;
using FenriNo.AppLogic.Profile.Common;

namespace FenriNo.AppLogic.Ritual.Common.Profile
{
    [System.Serializable]
    public class ZProfileEventRitualStartFailed : ZProfileEvent
    {
        public string error;

        protected override void DoCloneMembers(ZProfileEvent toObject)
        {
            ZProfileEventRitualStartFailed subObject = toObject as ZProfileEventRitualStartFailed;
            if (subObject != null)
            {
                // Both a null error and an empty error become string.Empty in the clone.
                subObject.error = string.IsNullOrEmpty(this.error) == false ? string.Copy(this.error) : string.Empty;
            }
        }
    }
}
