/*
 * Turns each "rewarded_video_completed" event into a tracked "video_ad_watched" event carrying the
 * ad target and an ok/fail result. DoBegin subscribes the handler and DoEnd removes it, so events
 * are only tracked between those two calls.
 */
using System.Linq;
using JalriNor.AdSystem;
using JalriNor.Global;

namespace FenriNo.AppLogic.Ad.Client.Analytics {
	public class ZAnalyticsTrackerAd : ZAnalyticsTrackerT<ZAnalyticsEventAd> {
		protected override void DoBegin() {
			ZObjectExtEvent.SubscribeEvent(this, "rewarded_video_completed", OnRewardedVideoCompleted);
		}

		protected override void DoEnd() {
			ZObjectExtEvent.TryUnsubscribeEvent(this, "rewarded_video_completed", OnRewardedVideoCompleted);
		}

		private void OnRewardedVideoCompleted(ZEventContext eventContext) {
			string target = eventContext.keys.Any(x => x == "ad_target") ? eventContext.GetValue<string>("ad_target") : "unkown";
			// A missing answer code counts as Fail, and every code other than Ok, including Close,
			// is reported as "fail".
			ZAdSystemAnsCode result = eventContext.keys.Any(x => x == "ad_ans_code") ? eventContext.GetValue<ZAdSystemAnsCode>("ad_ans_code") : ZAdSystemAnsCode.Fail;
			TrackEvent("video_ad_watched", "target", target, "result", result == ZAdSystemAnsCode.Ok ? "ok" : "fail");
		}
	}
}
