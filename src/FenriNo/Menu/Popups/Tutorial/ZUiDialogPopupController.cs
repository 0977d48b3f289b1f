/*
 * Drives the tutorial dialog popup. On show it reads a dialog id from the context dictionary,
 * reports it as an analytics event, loads that dialog's phrases and displays the first. Each click
 * advances to the next phrase, sets the localized title and message terms, activates only the icon
 * whose person matches the phrase, and replays the show-phrase animation. A click on the last
 * phrase hides the dialog popup instead.
 */
using I2.Loc;
using System.Collections.Generic;
using UnityEngine;
using FenriNo.AppLogic.Time.Common;
using FenriNo.Menu.Common;
using FenriNo.Menu.Utils;
using JalriNor;
using JalriNor.Global;
using JalriNor.Logic.Actions;
using JalriNor.Skeleton;

namespace FenriNo.Menu.Popups.Tutorial
{
	public class ZUiDialogPopupController : ZUiBaseWidget
	{
		[SerializeField]
		private Localize _titleLocalize;
		[SerializeField]
		private Localize _messageLocalize;

		[SerializeField]
		private List<ZUiPersonIconWidget> _icons;

		[Space]
		[Header("Actions")]
		[SerializeField]
		private ZAspectAction _aspectAction;
		[SerializeField]
		private ZAction _showPhraseAction;

		private string _dialogId;
		private List<ZDialogTextUtils.ZTutorialPhrase> _phrases;
		private int _phraseIndex;

		public string dialogId { get { return _dialogId; } }

		protected override void DoWillShow(object context)
		{
			var contextDictionary = context as Dictionary<string, object>;
			// The context must be a dictionary with a "dialog_id" entry; a value that is not a
			// string becomes null, and ApplySettings then loads nothing.
			_dialogId = contextDictionary ["dialog_id"] as string;
			var analyticsParameters = new Dictionary<string, object>();
			analyticsParameters.Add ("tutorial_character_name", _dialogId);
			ZObjectExtEvent.SendEvent (ZNewGlob<ZEventDispatcher>.instance, "tutorial_character_appears", analyticsParameters);
			ApplySettings();
		}

		public void OnClick()
		{
			if (_phraseIndex == _phrases.Count - 1)
			{
				ZNewGlob<ZUiManager>.instance.TryHidePopup(ZUiPopupKey.dialogPopup);
			}
			else
			{
				ShowNextPhrase();
			}
		}

		private void ApplySettings()
		{
			if (!string.IsNullOrEmpty(_dialogId))
			{
				_phrases = ZDialogTextUtils.GetDialogPhrases(_dialogId);
				_phraseIndex = 0;
				ShowPhrase();
			}
		}

		private void ShowPhrase()
		{
			var phrase = _phrases[_phraseIndex];
			_titleLocalize.Term = phrase.title;
			_messageLocalize.Term = phrase.message;
			foreach (var icon in _icons)
			{
				icon.gameObject.SetActive(icon.person == phrase.person);
			}
			
			_aspectAction.PlayAction(_showPhraseAction);
		}

		private void ShowNextPhrase()
		{
			_phraseIndex++;
			ShowPhrase();
		}
	}
}
