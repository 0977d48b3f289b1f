/*
 * Asks the user how to resolve a Facebook account that the server already links to another
 * profile, then sends the choice back. The coroutine shows the merge popup filled with that
 * profile's level and name, waits for its hide callback, and then reads the choice from the popup
 * controller. Unless the user cancelled, it sends an accept-binding request through the
 * "profile_bind_accept" network job. It answers true only when the server returns ok.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using FenriNo.AppLogic.Profile.Client.Ui;
using FenriNo.AppLogic.Profile.Common;
using FenriNo.AppLogic.Profile.Common.Protocol.V1;
using FenriNo.Common.Managers;
using FenriNo.Jobs;
using FenriNo.Menu.Jobs;
using FenriNo.Menu.Utils;
using FenriNo.Profile;
using JalriNor;
using JalriNor.Data;
using JalriNor.Global;
using JalriNor.Network.Client;
using JalriNor.Skeleton;

namespace FenriNo.AppLogic.Profile.Client
{
	public class ZJobProfileMerge : ZJob<ZAnsSimple>
	{
		private string _accessToken;

		private string _fbId;

		/// <summary>
		/// The profile already bound to the Facebook account, as received in the bind response, not
		/// the current profile.
		/// </summary>
		private ZProfileData _profileData;

		private bool _isPopupShown;

		public ZJobProfileMerge(string accessToken, string fbId, ZProfileData existsProfileData)
		{
			_accessToken = accessToken;
			_fbId = fbId;
			_profileData = existsProfileData;
		}

		protected override void DoExecute()
		{
			StartCoroutine(CoExecute());
		}

		private IEnumerator CoExecute()
		{
			bool result = false;
			Dictionary<string, object> extraParameters = new Dictionary<string, object>
			{
				{
					"user_level",
					_profileData.progress.level
				},
				{
					"user_name",
					_profileData.user.name
				}
			};
			ZNewGlob<ZUiManager>.instance.ShowPopup("profile_merge_popup", extraParameters, OnPopupHide, false);
			// The flag is raised after ShowPopup returns and cleared by OnPopupHide, so the wait
			// ends when the popup hides.
			_isPopupShown = true;
			yield return new WaitWhile(IsPopupShown);
			ZUiProfileMergePopupController popupController = ZUiWidgetsUtility.GetPopupController<ZUiProfileMergePopupController>("profile_merge_popup");
			// Cancel skips the request entirely: result stays false and no message is shown.
			if (popupController.result != ZUiProfileMergePopupController.Result.Cancel)
			{
				// isFbAccepted is true only for UseExist; any other choice that is not a cancel
				// sends false.
				ZClientFacebookAcceptBindingRequest request = new ZClientFacebookAcceptBindingRequest
				{
					profileId = ZNewGlob<ZProfileManager>.instance.profileData.id,
					accessToken = _accessToken,
					fbId = _fbId,
					isFbAccepted = (popupController.result == ZUiProfileMergePopupController.Result.UseExist)
				};
				ZNetworkJob<ZNetworkJobRequest<ZServerFacebookAcceptBindingResponse>.Ans> innerJob = new ZNetworkJob<ZNetworkJobRequest<ZServerFacebookAcceptBindingResponse>.Ans>(new ZNetworkJobRequest<ZServerFacebookAcceptBindingResponse>(request), "profile_bind_accept");
				yield return ScheduleAndWaitJob(innerJob);
				if (innerJob.ans.innerAns != null && innerJob.ans.innerAns.response != null)
				{
					ZServerFacebookAcceptBindingResponse response = innerJob.ans.innerAns.response;
					if (response.ansCode == ZServerFacebookAcceptBindingResponse.AnsCode.ok)
					{
						if (popupController.result == ZUiProfileMergePopupController.Result.UseExist)
						{
							// Choosing the existing profile saves its id under "v2.profile_id",
							// the key ZJobLogin reads on its next run, so later logins load that
							// profile; the activity manager is then logged out.
							ZPersistentStore.instance.SetupValue(response.profileData.id, "v2.profile_id");
						}
						result = true;
						ZNewGlob<ZActivityManager>.instance.Logout();
					}
					else
					{
						ZJobShowMessageBox messageBox = new ZJobShowMessageBox("fb_connect_failed_text", "fb_connect_failed_header");
						yield return ScheduleAndWaitJob(messageBox);
						result = false;
					}
				}
				else
				{
					// A missing answer or response shows the same failure box as a code other than
					// ok.
					ZJobShowMessageBox messageBox = new ZJobShowMessageBox("fb_connect_failed_text", "fb_connect_failed_header");
					yield return ScheduleAndWaitJob(messageBox);
					result = false;
				}
			}
			Fetch(new ZAnsSimple(result));
		}

		private void OnPopupHide(object obj)
		{
			_isPopupShown = false;
		}

		private bool IsPopupShown()
		{
			return _isPopupShown;
		}
	}
}
