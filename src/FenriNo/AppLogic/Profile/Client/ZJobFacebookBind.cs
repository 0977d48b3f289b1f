/*
 * Connects the current game profile to a Facebook account and answers true or false as a
 * ZAnsSimple. The coroutine initializes the Facebook SDK if needed, logs in if needed, then sends
 * a bind request with the current profile id, token and Facebook id through the "profile_bind"
 * network job. When the server reports that the Facebook account already belongs to another
 * profile, ZJobProfileMerge takes over and its answer becomes this job's result. Start and
 * completion events bracket every path, and Fetch is always reached last.
 */
using System.Collections;
using FenriNo.AppLogic.Profile.Common;
using FenriNo.AppLogic.Profile.Common.Protocol.V1;
using FenriNo.Common.Managers;
using FenriNo.Jobs;
using FenriNo.Menu.Jobs;
using FenriNo.Profile;
using JalriNor;
using JalriNor.Facebook;
using JalriNor.Global;
using JalriNor.Network.Client;
using JalriNor.Network.Common.Protocol;
using JalriNor.Skeleton;

namespace FenriNo.AppLogic.Profile.Client
{
	public class ZJobFacebookBind : ZJob<ZAnsSimple>
	{
		protected override void DoExecute()
		{
			StartCoroutine(CoExecute());
		}

		private IEnumerator CoExecute()
		{
			ZObjectExtEvent.SendEvent(this, "fb_connect_started");
			bool result = false;
			string accessToken = string.Empty;
			string fbId = string.Empty;
			// The activity manager is disabled only while the SDK init job runs, and is enabled
			// again right after it, whether or not init succeeded.
			if (!ZNewGlob<ZFacebookManager>.instance.isFbInited)
			{
				ZNewGlob<ZActivityManager>.instance.Disable();
				ZFacebookJobInit zFacebookJobInit = new ZFacebookJobInit(Facebook.Unity.Settings.FacebookSettings.AppId, null);
				yield return ScheduleAndWaitJob(zFacebookJobInit);
				ZNewGlob<ZActivityManager>.instance.Enable();
			}
			ZJobShowMessageBox messageBox;
			// Init state is checked again rather than taken from the job; if the SDK is still not
			// initialized, the failure box is shown and result stays false, so login and binding
			// are skipped.
			if (!ZNewGlob<ZFacebookManager>.instance.isFbInited)
			{
				messageBox = new ZJobShowMessageBox("fb_connect_failed_text", "fb_connect_failed_header");
				yield return ScheduleAndWaitJob(messageBox);
			}
			else
			{
				if (!ZNewGlob<ZFacebookManager>.instance.isLoggedIn)
				{
					ZNewGlob<ZActivityManager>.instance.Disable();
					ZFacebookJobLogin job = new ZFacebookJobLogin();
					yield return ScheduleAndWaitJob(job);
					if (job.ans.isSuccessful)
					{
						accessToken = job.ans.accessToken;
						fbId = job.ans.userId;
						result = true;
					}
					ZNewGlob<ZActivityManager>.instance.Enable();
				}
				// Login is judged by the manager's state, not the job answer; when the manager
				// reports a session, its token and user id are the ones sent, replacing any taken
				// from the login job, and when it does not, result is forced to false.
				if (!ZNewGlob<ZFacebookManager>.instance.isLoggedIn)
				{
					messageBox = new ZJobShowMessageBox("fb_connect_failed_text", "fb_connect_failed_header");
					yield return ScheduleAndWaitJob(messageBox);
					result = false;
				}
				else
				{
					accessToken = ZNewGlob<ZFacebookManager>.instance.accessToken;
					fbId = ZNewGlob<ZFacebookManager>.instance.userId;
					result = true;
				}
				if (result)
				{
					ZClientFacebookBindRequest request = new ZClientFacebookBindRequest
					{
						profileId = ZNewGlob<ZProfileManager>.instance.profileData.id,
						accessToken = accessToken,
						fbId = fbId
					};
					ZNetworkJob<ZNetworkJobRequest<ZServerFacebookBindResponse>.Ans> innerJob = new ZNetworkJob<ZNetworkJobRequest<ZServerFacebookBindResponse>.Ans>(new ZNetworkJobRequest<ZServerFacebookBindResponse>(request), "profile_bind");
					yield return ScheduleAndWaitJob(innerJob);
					// result is reset here, so a missing answer, a missing response or any answer
					// code not handled below ends as false with no message box.
					result = false;
					if (innerJob.ans.innerAns != null && innerJob.ans.innerAns.response != null)
					{
						ZServerFacebookBindResponse response = innerJob.ans.innerAns.response;
						if (response.ansCode == ZServerFacebookBindResponse.AnsCode.ok)
						{
							result = true;
							// On a successful bind the activity manager is logged out.
							ZNewGlob<ZActivityManager>.instance.Logout();
						}
						else if (response.ansCode == ZBaseAnsCode<ZServerFacebookBindResponse.AnsCode>.forbiddenRequest || response.ansCode == ZBaseAnsCode<ZServerFacebookBindResponse.AnsCode>.internalError || response.ansCode == ZServerFacebookBindResponse.AnsCode.wrongParameters || response.ansCode == ZServerFacebookBindResponse.AnsCode.invalidAccessToken)
						{
							// Forbidden, internal error, wrong parameters and invalid token all
							// show the same generic failure box as the init and login paths.
							messageBox = new ZJobShowMessageBox("fb_connect_failed_text", "fb_connect_failed_header");
							yield return ScheduleAndWaitJob(messageBox);
							result = false;
						}
						else if (response.ansCode == ZServerFacebookBindResponse.AnsCode.repeatingProfile)
						{
							// For repeatingProfile the response carries the profile already tied
							// to this Facebook account; the merge job lets the user choose, and
							// its answer code becomes the result.
							ZJobProfileMerge profileMergeJob = new ZJobProfileMerge(accessToken, fbId, response.profileData);
							yield return ScheduleAndWaitJob(profileMergeJob);
							result = profileMergeJob.ans.code;
						}
					}
				}
			}
			// The completion event carries the final result, for example false after a cancelled
			// merge, and Fetch answers the caller with the same value.
			ZObjectExtEvent.SendEvent(this, "fb_connect_completed", "fb_connect_result", result);
			Fetch(new ZAnsSimple(result));
		}
	}
}
