/*
 * Runs the level-up popup, which receives the new level as an int context. On show it fills the
 * level text, and the gem and key rewards when the progress settings list that level. It also
 * plays the level sound and blurs the lobby background frame and the current screen; after show it
 * plays the opening action and enables both buttons. Claim and close share one path: disable the
 * buttons, end the action, stop the sound, drop queued level-changed events for this level, hide
 * the popup and send a claim event. Hiding removes the blur.
 */
using I2.Loc;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using FenriNo.AppLogic.Progress.Client;
using FenriNo.AppLogic.Settings.Common;
using FenriNo.AppLogic.Time.Common;
using FenriNo.Common.Managers;
using FenriNo.Common.Settings.Profile;
using FenriNo.Menu.Effects;
using FenriNo.Menu.Utils;
using FenriNo.Profile.Events;
using FenriNo.Skeleton.Messages;
using JalriNor.Global;
using JalriNor.Logic.Actions;
using JalriNor.Skeleton;
using FenriNo.AppLogic.Profile.Common;

namespace FenriNo.Menu.Popups
{
	public class ZUiLevelUpPopupController : ZUiBaseWidget
	{
		[SerializeField]
		private Text _levelValueText;
		[SerializeField]
		private Text _gemsValueText;
		[SerializeField]
		private Text _keysValueText;

		[SerializeField]
		private ZButton _claimButton;
		[SerializeField]
		private ZButton _closeButton;

		[SerializeField]
		private ZAction _openPopupAction;

		[SerializeField]
		private ZAspectAction _aspectAction;

		private ZAction _playingAction;
		private int _level;

		public ZButton claimButton { get { return _claimButton; } }

		protected override void DoWillShow(object context)
		{
			// The context must be a boxed int; anything else throws here.
			_level = (int)context;
			_levelValueText.text = _level.ToString("D");
			ZLevelSettings levelSettings = ZSettingsManager.instance.GetSettings<ZProgressSettings>().levels.Find((x) => { return x.value == _level; });
			if (levelSettings != null)
			{
				_gemsValueText.text = ZMenuUtils.GetString(levelSettings.gems);
				_keysValueText.text = ZMenuUtils.GetString(levelSettings.keys);
			}

			ZNewGlob<ZSfxManager>.instance.Play("new_level");

			ZNewGlob<ZBlurManager>.instance.EnableBlur(ZNewGlob<ZUiManager>.instance.GetFrame(ZUiFrameKey.lobbyBackgroundFrame));

			ZNewGlob<ZBlurManager>.instance.EnableBlur(ZNewGlob<ZUiManager>.instance.shownScreen);
		}

		protected override void DoDidShow(object context)
		{
			_playingAction = _aspectAction.PlayAction(_openPopupAction);
			_claimButton.interactable = true;
			_closeButton.interactable = true;
		}

		protected override void DoDidHide()
		{
			ZNewGlob<ZBlurManager>.instance.DisableBlur(ZNewGlob<ZUiManager>.instance.GetFrame(ZUiFrameKey.lobbyBackgroundFrame));

			ZNewGlob<ZBlurManager>.instance.DisableBlur(ZNewGlob<ZUiManager>.instance.shownScreen);
		}

		public void OnClaimButtonClicked()
		{
			Close();
		}

		public void OnCloseButtonClicked()
		{
			Close();
		}

		private void Close()
		{
			_claimButton.interactable = false;
			_closeButton.interactable = false;
			// _playingAction is set only in DoDidShow, so Close relies on the popup having
			// finished showing.
			_playingAction.TryEnd();

			ZNewGlob<ZSfxManager>.instance.Stop("new_level");

			// Collects every queued level-changed event and removes those whose new value equals
			// this popup's level, so only events for other levels stay queued.
			List<ZProfileEventLevelChanged> levelUpEvents = ZNewGlob<ZProgressManager>.instance.eventHolder.GetAll().FindAll((x) => { return x is ZProfileEventLevelChanged; }).Cast<ZProfileEventLevelChanged>().ToList();
			for (int i = 0; i < levelUpEvents.Count; i++)
			{
				if (levelUpEvents[i].newValue == _level)
				{
					ZNewGlob<ZProgressManager>.instance.eventHolder.Remove(levelUpEvents[i]);
				}
			}

			ZNewGlob<ZUiManager>.instance.HidePopup(ZUiPopupKey.levelUpPopup);
			
			ZObjectExtEvent.SendEvent(this, "level_up_reward_claim");

		}
	}
}
