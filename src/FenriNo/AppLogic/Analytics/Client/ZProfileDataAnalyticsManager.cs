/*
 * Keeps a client-side copy of the profile's analytics section up to date. DoLoad registers for
 * analytics-data-changed messages on the app-logic bus and subscribes to the profile_set and
 * logout events. profile_set clones the section from the profile manager, each data-changed
 * message replaces the copy with the one it carries, and logout clears it. DoUnload removes the
 * same three registrations.
 */
using FenriNo.AppLogic.Analytics.Common.Profile;
using FenriNo.Common.Messaging;
using FenriNo.Profile;
using FenriNo.Skeleton.Events;
using JalriNor;
using JalriNor.Global;
using JalriNor.Skeleton;

namespace FenriNo.AppLogic.Analytics.Client
{
    /// <summary>
    /// Client copy of the profile's analytics section for the user-properties providers: taken
    /// from the profile when it is set, then replaced by each analytics-data-changed event.
    /// </summary>
    public class ZProfileDataAnalyticsManager : ZNewGlob<ZProfileDataAnalyticsManager>, ZIEventHandler<ZProfileEventAnalyticsDataChanged>
    {
        /// <summary>
        /// Null until a profile is set.
        /// </summary>
        public ZProfileDataAnalytics profileData { get; private set; }

        protected override void DoLoad()
        {
            ZEventBus.GetBus(ZBusTag.appLogic).RegisterHandler<ZProfileEventAnalyticsDataChanged>(this);
            this.SubscribeEvent("profile_set", OnProfileSet);
            this.SubscribeEvent("logout", OnProfileLogout);
            // If the profile manager is already inited at load time, a profile set earlier would
            // be missed, so the copy is taken at once. The null context is fine because
            // OnProfileSet never reads it.
            if (ZNewGlob<ZProfileManager>.instance.isInited)
            {
                OnProfileSet(null);
            }
        }

        protected override void DoUnload()
        {
            ZEventBus.GetBus(ZBusTag.appLogic).UnRegisterHandler<ZProfileEventAnalyticsDataChanged>(this);
            this.TryUnsubscribeEvent("profile_set", OnProfileSet);
            this.TryUnsubscribeEvent("logout", OnProfileLogout);
        }

        public void Handle(ZProfileEventAnalyticsDataChanged message)
        {
            // A message without data keeps the last copy instead of clearing it.
            if (message.profileData != null)
            {
                profileData = message.profileData;
            }
        }

        private void OnProfileSet(ZEventContext eventContext)
        {
            profileData = ZNewGlob<ZProfileManager>.instance.profile.analytics.Clone() as ZProfileDataAnalytics;
        }

        private void OnProfileLogout(ZEventContext eventContext)
        {
            profileData = null;
        }
    }
}
