/*
 * Logs the player in to the game server and answers whether it worked. The outer job reads the
 * saved profile id; if none is saved, it first shows the enter-name popup and waits until it hides
 * to get a user name. JobInner then runs inside a "profile_login" network job and sends the login
 * request. On success it saves the returned profile id and hands the profile to the handler and
 * the manager. The outer job shows a failure message when either the network wrapper or the inner
 * login fails.
 */
using System.Collections;
using UnityEngine;
using FenriNo.AppLogic.Profile.Common;
using FenriNo.AppLogic.Profile.Common.Protocol.V1;
using FenriNo.Common.Handlers;
using FenriNo.Jobs;
using FenriNo.Menu.Common;
using FenriNo.Menu.Jobs;
using FenriNo.Menu.Popups;
using FenriNo.Profile;
using JalriNor;
using JalriNor.Data;
using JalriNor.Global;
using JalriNor.Network.Client;
using JalriNor.Skeleton;

namespace FenriNo.AppLogic.Profile.Client
{
	public class ZJobLogin : ZJob<ZAnsSimple>
	{
		/// <summary>
		/// Sends the login request and publishes the received profile; it keeps its coroutine
		/// handle so that a fetch, normal or forced, can stop it.
		/// </summary>
		private class JobInner : ZJobSimple<ZAnsSimple>
		{
			private string _profileId;

			private string _userName;

			private bool _isSuccessful;

			private ZProfileData _profileData;

			private Coroutine _executeCoroutine;

			public JobInner(string profileId, string userName)
			{
				_profileId = profileId;
				_userName = userName;
			}

			protected override void DoExecute()
			{
				_executeCoroutine = StartCoroutine(CoExecute());
			}

			/// <summary>
			/// Any fetch stops the request coroutine if one was started, so it does not keep
			/// running after the answer is set.
			/// </summary>
			protected override void DoFetch(ZAnsSimple ans)
			{
				if (_executeCoroutine != null)
				{
					StopCoroutine(_executeCoroutine);
				}
			}

			protected override void DoForceFetch(ZAnsSimple ans, ref ZIJob restoringJob)
			{
				if (_executeCoroutine != null)
				{
					StopCoroutine(_executeCoroutine);
				}
			}

			/// <summary>
			/// A forced fetch answers with the plain success flag it is given.
			/// </summary>
			protected override ZAnsSimple CreateForceFetchAns(bool ansCode)
			{
				return new ZAnsSimple(ansCode);
			}

			private IEnumerator CoExecute()
			{
				_isSuccessful = false;
				ZClientLoginRequest request = new ZClientLoginRequest
				{
					userId = _profileId,
					userName = _userName
				};
				ZNetworkJobRequest<ZServerLoginResponse> innerJob = new ZNetworkJobRequest<ZServerLoginResponse>(request);
				yield return ScheduleAndWaitJob(innerJob);
				// Success needs the job flag plus a non-null answer, response and profile;
				// otherwise _isSuccessful stays false from the reset above.
				if (innerJob.isSuccessful && innerJob.ans != null && innerJob.ans.response != null && innerJob.ans.response.profileData != null)
				{
					_profileData = innerJob.ans.response.profileData;
					// The id is stored under "v2.profile_id", so the next run skips the name popup
					// and logs in with it; the manager receives the result of Clone() rather than
					// the reference given to the handler.
					ZPersistentStore.instance.SetupValue(_profileData.id, "v2.profile_id");
					ZNewGlob<ZProfileHandler>.instance.Setup(_profileData);
					ZNewGlob<ZProfileManager>.instance.Set(_profileData.Clone() as ZProfileData);
					_isSuccessful = true;
				}
				Fetch(new ZAnsSimple(_isSuccessful));
			}
		}

		private bool _popupEnterNameDidHide;

		protected override void DoExecute()
		{
			StartCoroutine(CoExecute());
		}

		private IEnumerator CoExecute()
		{
			// An empty id means no profile has been saved yet: the user is asked for a name, and
			// the login request goes out with an empty user id.
			string profileId = ZPersistentStore.instance.TryGetValue(string.Empty, "v2.profile_id");
			string userName = string.Empty;
			if (string.IsNullOrEmpty(profileId))
			{
				// The flag is cleared before the popup is shown, so a value left from an earlier
				// wait cannot end this wait at once; the hide handler is detached after the wait.
				_popupEnterNameDidHide = false;
				ZUiBaseWidget popup = ZNewGlob<ZUiManager>.instance.ShowPopup(ZUiPopupKey.enterNamePopup);
				ZUiEnterNamePopupController enterNamePopupController = popup.GetComponent<ZUiEnterNamePopupController>();
				enterNamePopupController.eventDidHide += OnPopupEnterNameDidHide;
				yield return new WaitWhile(IsEnterNamePopupShown);
				enterNamePopupController.eventDidHide -= OnPopupEnterNameDidHide;
				userName = enterNamePopupController.enteredName;
			}
			ZNetworkJob<ZAnsSimple> networkJob = new ZNetworkJob<ZAnsSimple>(new JobInner(profileId, userName), "profile_login");
			yield return ScheduleAndWaitJob(networkJob);
			if (!networkJob.ans.isSuccessful || !networkJob.ans.innerAns.isSuccessful)
			{
				ZJobShowMessageBox messageBox = new ZJobShowMessageBox("login_failed_text", "login_failed_header");
				yield return ScheduleAndWaitJob(messageBox);
			}
			// If the network wrapper failed, its inner answer is not used and false is returned;
			// otherwise the inner answer, true or false, is passed through.
			Fetch((!networkJob.ans.isSuccessful) ? new ZAnsSimple(false) : networkJob.ans.innerAns);
		}

		private void OnPopupEnterNameDidHide(ZUiBaseWidget sender, object o)
		{
			_popupEnterNameDidHide = true;
		}

		private bool IsEnterNamePopupShown()
		{
			return !_popupEnterNameDidHide;
		}
	}
}
