/*
 * Event carrying an error string. DoCloneMembers copies that string into a target of the same
 * type.
 */
using System;
using FenriNo.AppLogic.Profile.Common;

namespace FenriNo.AppLogic.Ritual.Common.Profile
{
    [System.Serializable]
    public class ZProfileEventRitualCompleteFailed : ZProfileEvent
    {
        public string error;

        protected override void DoCloneMembers(ZProfileEvent toObject)
        {
            ZProfileEventRitualCompleteFailed subObject = toObject as ZProfileEventRitualCompleteFailed;
            if (subObject != null)
            {
                // Both a null error and an empty error are copied as string.Empty, so the clone
                // never holds null.
                subObject.error = string.IsNullOrEmpty(this.error) == false ? string.Copy(this.error) : string.Empty;
            }
        }
    }
}
