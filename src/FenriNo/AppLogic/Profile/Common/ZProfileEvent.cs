using System;
using FenriNo.Skeleton.Events;

namespace FenriNo.AppLogic.Profile.Common
{
    /// <summary>
    /// Base of every event a profile system publishes and saves. The bus clones each event it
    /// publishes: the clone is made from the runtime type, gets profileId here and the subclass
    /// fields in DoCloneMembers.
    /// </summary>
    [Serializable]
    public abstract class ZProfileEvent : ZIEvent, ICloneable
    {
        /// <summary>
        /// Id of the profile the event happened on; stamped by the publishing system.
        /// </summary>
        public string profileId;

        /// <summary>
        /// The transaction id of the command this event answers, when it answers one.
        /// </summary>
        public string transactionId;

        public object Clone()
        {
            var clone = CreateInstanceForClone();
            clone.profileId = string.IsNullOrEmpty(profileId) ? string.Empty : string.Copy(profileId);
            clone.transactionId = transactionId;
            DoCloneMembers(clone);
            return clone;
        }

        /// <summary>
        /// Needs a public parameterless constructor on every subclass.
        /// </summary>
        protected virtual ZProfileEvent CreateInstanceForClone()
        {
            return Activator.CreateInstance(GetType()) as ZProfileEvent;
        }

        /// <summary>
        /// Subclasses copy their own fields onto the clone here.
        /// </summary>
        protected virtual void DoCloneMembers(ZProfileEvent toObject)
        {
        }
    }
}
