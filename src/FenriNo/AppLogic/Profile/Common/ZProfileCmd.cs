using System;
using FenriNo.Skeleton.Commands;

namespace FenriNo.AppLogic.Profile.Common
{
    /// <summary>
    /// Base of every command a profile system handles. The bus clones each command it publishes:
    /// the clone is made from the runtime type, gets profileId here and the subclass fields in
    /// DoCloneMembers.
    /// </summary>
    [Serializable]
    public abstract class ZProfileCmd : ZICommand, ICloneable
    {
        /// <summary>
        /// Id of the profile the command is meant for; set by the system that publishes it.
        /// </summary>
        public string profileId;

        /// <summary>
        /// Set by the job that publishes the command (a new guid); the system copies it onto the
        /// events it answers with, so the job knows its own answer.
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
        protected virtual ZProfileCmd CreateInstanceForClone()
        {
            return Activator.CreateInstance(GetType()) as ZProfileCmd;
        }

        /// <summary>
        /// Subclasses copy their own fields onto the clone here.
        /// </summary>
        protected virtual void DoCloneMembers(ZProfileCmd toObject)
        {
        }
    }
}
