/*
 * Holds the profile data object for a session and gates saves. Subclasses plug in through the
 * three Do hooks. Setup stores the data before its hook runs, and Cleanup runs its hook before
 * clearing the data and condition.
 */
using System;
using JalriNor.Network.Service.Profile.Common;

namespace FenriNo.AppLogic.Profile.Common
{
    public abstract class ZProfileDataProvider<TProfileData> where TProfileData : ZProfile, new()
    {
        public TProfileData data { get; protected set; }
        /// <summary>
        /// A null condition lets every Save through, and a condition that returns false skips
        /// DoSave for that batch of events.
        /// </summary>
        public Func<ZProfileEvent[], bool> saveCondition { get; set; }

        public void Setup(TProfileData origin)
        {
            data = origin;
            DoSetup();
        }

        public void Cleanup()
        {
            // The hook runs while data is still set, so overrides can still read it.
            DoCleanup();
            data = null;
            saveCondition = null;
        }

        public void Save(params ZProfileEvent[] events)
        {
            if (saveCondition == null || saveCondition(events))
                DoSave(events);
        }

        protected virtual void DoSetup()
        {
        }

        protected virtual void DoCleanup()
        {
        }

        protected virtual void DoSave(params ZProfileEvent[] events)
        {
        }
    }
}
