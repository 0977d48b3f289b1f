/*
 * Shows the shared message box. DoInit wires each button to Close with its own answer. DoWillShow
 * reads the context, resets result to Cancel, localizes the title and message, and shows only the
 * buttons of the chosen set. Close stores the answer before asking the UI manager to hide the
 * popup.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using FenriNo.Menu.Common;
using FenriNo.Menu.Utils;
using JalriNor.Global;
using JalriNor.Localization;
using JalriNor.Skeleton;

namespace FenriNo.Menu.Popups
{
	/// <summary>
	/// The shared message box. The context is a dictionary with "message" and "title" (terms, or
	/// texts already localized) and "buttons" (ZMessageBoxButtons). Each button closes the box
	/// with its answer in result; a box closed otherwise answers Cancel.
	/// </summary>
	public class ZUiMessageBoxPopupController : ZUiBaseWidget
	{
		[SerializeField]
		private Text _titleText;
		[SerializeField]
		private Text _messageText;

		[Space]
		[Header("Buttons")]
		[SerializeField]
		private ZButton _okButton;
		[SerializeField]
		private ZButton _cancelButton;
		[SerializeField]
		private ZButton _yesButton;
		[SerializeField]
		private ZButton _noButton;
		[SerializeField]
		private ZButton _retryButton;

		public ZDialogResult result { get; private set; }

		protected override void DoInit()
		{
			_okButton.onClickEnd.AddListener(() => Close(ZDialogResult.Ok));
			_cancelButton.onClickEnd.AddListener(() => Close(ZDialogResult.Cancel));
			_yesButton.onClickEnd.AddListener(() => Close(ZDialogResult.Yes));
			_noButton.onClickEnd.AddListener(() => Close(ZDialogResult.No));
			_retryButton.onClickEnd.AddListener(() => Close(ZDialogResult.Retry));
		}

		protected override void DoWillShow(object context)
		{
			// The casts throw InvalidCastException if the context is not a string-to-object
			// dictionary, and the indexer throws KeyNotFoundException if "buttons", "title" or
			// "message" is missing.
			Dictionary<string, object> parameters = (Dictionary<string, object>)context;
			ZMessageBoxButtons buttons = (ZMessageBoxButtons)parameters["buttons"];

			// Reset on every showing, so a box hidden without a button press answers Cancel and
			// not an answer left from an earlier showing.
			result = ZDialogResult.Cancel;
			_titleText.text = ZLocalization.String((string)parameters["title"]);
			_messageText.text = ZLocalization.String((string)parameters["message"]);

			// OkCancel shows Ok and Cancel, RetryCancel shows Retry and Cancel, and YesNo shows
			// Yes and No; a value matching none of these checks shows no buttons.
			_okButton.gameObject.SetActive(buttons == ZMessageBoxButtons.Ok || buttons == ZMessageBoxButtons.OkCancel);
			_cancelButton.gameObject.SetActive(buttons == ZMessageBoxButtons.OkCancel || buttons == ZMessageBoxButtons.RetryCancel);
			_yesButton.gameObject.SetActive(buttons == ZMessageBoxButtons.YesNo);
			_noButton.gameObject.SetActive(buttons == ZMessageBoxButtons.YesNo);
			_retryButton.gameObject.SetActive(buttons == ZMessageBoxButtons.Retry || buttons == ZMessageBoxButtons.RetryCancel);
		}

		private void Close(ZDialogResult answer)
		{
			// The answer is stored before the hide request, so anything that reads result when the
			// popup hides sees this button's answer.
			result = answer;
			ZNewGlob<ZUiManager>.instance.TryHidePopup(ZUiPopupKey.messageBoxPopup);
		}
	}
}
