/*
 * Serializable event reporting a failed gold change. Its clone copies the error text as a new
 * string, or string.Empty when null or empty.
 */
using System;
using FenriNo.AppLogic.Profile.Common;

namespace FenriNo.AppLogic.Consumables.Common.Profile
{
    [Serializable]
    public class ZProfileEventGoldChangeFailed : ZProfileEvent
    {
        public string error;

        protected override void DoCloneMembers(ZProfileEvent toObject)
        {
            ZProfileEventGoldChangeFailed eventCopy = toObject as ZProfileEventGoldChangeFailed;

            if (eventCopy != null)
            {
                eventCopy.error = string.IsNullOrEmpty(error) ? string.Empty : string.Copy(error);
            }
        }
    }
}
