/*
 * Runs the popup that resolves a profile conflict. It shows a level and a user name taken from its
 * context. Each button stores a Result and hides "profile_merge_popup". Replace takes effect only
 * after the user answers Yes in a confirmation message box.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using FenriNo.Menu.Common;
using FenriNo.Menu.Jobs;
using JalriNor;
using JalriNor.Global;
using JalriNor.Skeleton;

namespace FenriNo.AppLogic.Profile.Client.Ui
{
	public class ZUiProfileMergePopupController : ZUiBaseWidget
	{
		public enum Result
		{
			Replace,
			UseExist,
			Cancel,
		}

		[SerializeField]
		Text _levelText;
		[SerializeField]
		Text _userNameText;

		public Result result { get; private set; }

		protected override void DoWillShow(object context) {
			// The result is reset on every show, so a popup closed without a button press reports
			// Cancel.
			result = Result.Cancel;

			Dictionary<string, object> dict = context as Dictionary<string, object>;
			if (dict != null) {
				// If a dictionary is passed, it must hold a boxed int under "user_level". A
				// missing key or a value of another boxed type throws.
				int userLevel = (int)dict["user_level"];
				string userName = dict["user_name"] as string;

				_levelText.text = userLevel.ToString();
				_userNameText.text = userName;
			}
		}

		public void OnReplaceButtonClick() {
			StartCoroutine(CoConfirmReplace());
		}

		public void OnUseExistButtonClick() {
			OnButtonClick(Result.UseExist);
		}

		public void OnCancelButtonClick() {
			OnButtonClick(Result.Cancel);
		}

		IEnumerator CoConfirmReplace() {
			ZJobShowMessageBox jobShowMessage = new ZJobShowMessageBox("profile_confirm_replace_text", "profile_confirm_replace_title", ZMessageBoxButtons.YesNo);
			yield return this.ScheduleAndWaitJob(jobShowMessage);

			// Answering No leaves the popup open and the result unchanged.
			if (jobShowMessage.ans.dialogResult == ZDialogResult.Yes) {
				OnButtonClick(Result.Replace);
			}
		}

		void OnButtonClick(Result result) {
			this.result = result;
			ZNewGlob<ZUiManager>.instance.HidePopup("profile_merge_popup", null);
		}
	}
}
