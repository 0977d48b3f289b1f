/*
 * Runs a rewarded video ad for one target and reports whether it succeeded. While the ad plays,
 * sound effects are muted, the activity manager is disabled and a UI request is marked as
 * executing. Afterwards it broadcasts the "rewarded_video_completed" event that the analytics
 * tracker reads. On some failure codes it then shows an error message box, restores the muted and
 * executing state, and fetches the result.
 */
using JalriNor;
using JalriNor.AdSystem;
using JalriNor.Global;
using JalriNor.Skeleton;
using FenriNo.AppLogic.Network.Client.Ui;
using FenriNo.Common.Managers;
using FenriNo.Menu.Common;
using FenriNo.Menu.Jobs;

namespace FenriNo.AppLogic.Ad.Client {
	public class ZJobAdShow : JalriNor.ZJob<JalriNor.ZAnsSimple> {
		private string _target; //ad target

		public ZJobAdShow(string target) {
			_target = target;
		}

		protected override void DoExecute() {
			// The work runs as a coroutine, so DoExecute returns at once and the answer only
			// arrives later through Fetch.
			StartCoroutine(CoExecute());
		}

		private System.Collections.IEnumerator CoExecute() {
			ZNewGlob<ZSfxManager>.instance.SetGlobalVolume(0);
			ZNewGlob<ZActivityManager>.instance.Disable();
			ZNewGlob<ZUiRequestExecutingChecker>.instance.StartExecuting();

			//show ad
			ZAdSystemJobShowRewardedVideo jobShowRewardedVideo = new ZAdSystemJobShowRewardedVideo(true);
			yield return ScheduleAndWaitJob(jobShowRewardedVideo);

			// These key names must match the ones ZAnalyticsTrackerAd looks up, or it records
			// "unkown" and "fail".
			ZObjectExtEvent.SendEvent(this,
				"rewarded_video_completed",
				"ad_target", _target,
				"ad_ans_code", jobShowRewardedVideo.ans.code);
				
			ZNewGlob<ZActivityManager>.instance.Enable();

			// Both Ok and Close count as success; every other code yields a false answer.
			JalriNor.ZAnsSimple resultAns = new ZAnsSimple(
				jobShowRewardedVideo.ans.code == ZAdSystemAnsCode.Ok ||
				jobShowRewardedVideo.ans.code == ZAdSystemAnsCode.Close);

			// Only these three codes show the error box; any other non-success code fails without
			// a message.
			if(jobShowRewardedVideo.ans.code == ZAdSystemAnsCode.Fail ||
			   jobShowRewardedVideo.ans.code == ZAdSystemAnsCode.NotSupportedPlatform ||
			   jobShowRewardedVideo.ans.code == ZAdSystemAnsCode.ErrorNoCache) {
				ZJobShowMessageBox jobShowMsgBox = new ZJobShowMessageBox("video_ad_error_text", "video_ad_error_header", ZMessageBoxButtons.Ok);
				yield return ScheduleAndWaitJob(jobShowMsgBox);
			}
			
			// This runs only after the message box is dismissed, so the executing flag and muted
			// sound last until the user closes it.
			ZNewGlob<ZUiRequestExecutingChecker>.instance.FinishExecuting();
			ZNewGlob<ZSfxManager>.instance.SetGlobalVolume(1);
			Fetch(resultAns);
		}
	}
}
