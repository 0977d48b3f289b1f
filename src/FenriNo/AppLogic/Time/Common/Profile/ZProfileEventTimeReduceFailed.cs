/*
 * Defines an abstract, serializable profile event for a failed time reduction, carrying an error
 * text that its clone hook copies to a target of the same type.
 */
using System;
using FenriNo.AppLogic.Profile.Common;

namespace FenriNo.AppLogic.Time.Common.Profile
{
    [Serializable]
    public abstract class ZProfileEventTimeReduceFailed : ZProfileEvent
    {
        public string error;
        
        #region Clone

        protected override void DoCloneMembers(ZProfileEvent toObject)
        {
            ZProfileEventTimeReduceFailed another = toObject as ZProfileEventTimeReduceFailed;
            if (null != another)
            {
                // A null error becomes an empty string in the clone.
                another.error = string.IsNullOrEmpty(error) ? string.Empty : string.Copy(error);
            }
        }

        #endregion Clone
    }
}
