/*
 * Reports profile and Facebook-connect activity to analytics. ZAnalyticsTrackerProfile subscribes
 * four app events when it begins and drops them when it ends, and tracks each one under an event
 * name from ZAnalyticsEventProfile. When a profile is set, it first gives the analytics manager
 * the profile id as the user id and then tracks login. If the profile manager is already
 * initialized at begin, that handler runs at once, so a profile set before subscribing still logs
 * a login.
 */
using JalriNor;
using JalriNor.Skeleton;
using JalriNor.Global;
using FenriNo.Common;
using FenriNo.Common.Managers;
using FenriNo.Profile;
using FenriNo.AppLogic.Analytics.Client;

namespace FenriNo.AppLogic.Profile.Client.Analytics
{
	/// <summary>
	/// LOGIN
	/// * LOGOUT
	/// 
	/// * FACEBOOK_CONNECT_START
	/// * FACEBOOK_CONNECT_FINISH
	/// </summary>
	public class ZAnalyticsEventProfile
	{
		public const string login = "login";
		public const string logout = "logout";

		public const string fbConnectStart = "facebook_connect_start";
		public const string fbConnectFinish = "facebook_connect_finish";
	}

	public class ZAnalyticsTrackerProfile : ZAnalyticsTrackerT<ZAnalyticsEventProfile>
	{
		protected override void DoBegin ()
		{
			this.SubscribeEvent("profile_set", OnProfileInited);
			this.SubscribeEvent("logout", OnProfileLogout);

			this.SubscribeEvent("fb_connect_started", OnFbConnectStarted);

			this.SubscribeEvent("fb_connect_completed", OnFbConnectCompleted);

			if (ZNewGlob<ZProfileManager>.instance.isInited) {
				// The handler ignores its context, so passing null here is enough to run it by
				// hand.
				OnProfileInited(null);
			}
		}

		protected override void DoEnd ()
		{
			this.TryUnsubscribeEvent("profile_set", OnProfileInited);
			this.TryUnsubscribeEvent("logout", OnProfileLogout);
			this.TryUnsubscribeEvent("fb_connect_started", OnFbConnectStarted);
			this.TryUnsubscribeEvent("fb_connect_completed", OnFbConnectCompleted);
		}

		void OnProfileInited(ZEventContext context) {
			ZNewGlob<ZAnalyticsManager>.instance.SetUserId(ZNewGlob<ZProfileManager>.instance.profile.id);

			TrackEvent(ZAnalyticsEventProfile.login);
		}

		void OnProfileLogout(ZEventContext eventcontext) {
			TrackEvent(ZAnalyticsEventProfile.logout);
		}

		void OnFbConnectStarted(ZEventContext eventcontext) {
			TrackEvent(ZAnalyticsEventProfile.fbConnectStart);
		}

		void OnFbConnectCompleted(ZEventContext eventcontext) {
			// The completion event carries its outcome under "fb_connect_result", and that value
			// is sent as the "result" parameter of the finish event.
			bool result = eventcontext.GetValue<bool>("fb_connect_result");
			TrackEvent(ZAnalyticsEventProfile.fbConnectFinish, "result", result);
		}
	}
}
