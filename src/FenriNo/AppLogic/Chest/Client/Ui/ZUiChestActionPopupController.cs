/*
 * A popup that shows one chest slot's unlock state and lets the player start unlocking, shorten
 * the unlock by watching an ad, or finish it with gems. DoWillShow reads the slot index from the
 * show context, caches the chest type and the count of ad reductions already applied, and picks
 * the start or finish layout. DoDidShow subscribes to the "appLogic" bus for unlock events and
 * starts the timer if the slot is already unlocking. DoWillHide undoes the subscriptions, the
 * timer and the background blur. Button handlers run coroutines that lock the buttons while a job
 * runs, and the resulting profile events refresh the layout.
 */
using System;
using System.Collections;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

using JalriNor;
using JalriNor.Global;
using JalriNor.Skeleton;
using JalriNor.Localization;
using FenriNo.AppLogic.Ad.Client;
using FenriNo.AppLogic.Consumables.Client;
using FenriNo.AppLogic.Chest.Common.Profile;
using FenriNo.AppLogic.Chest.Common.Settings;
using FenriNo.AppLogic.Chest.Client.Localization;
using FenriNo.AppLogic.Time.Common.Profile;
using FenriNo.AppLogic.Time.Client;
using FenriNo.Menu.Effects;
using FenriNo.Menu.Widgets;
using FenriNo.Menu.Utils;
using FenriNo.Common.Managers;
using FenriNo.Common.Messaging;
using FenriNo.Skeleton.Events;
using FenriNo.Skeleton.Messages;

namespace FenriNo.AppLogic.Chest.Client.Ui
{
	/// <summary>
	/// Receives three chest unlock events, but each handler acts only when the event's slot index
	/// matches the slot this popup is showing.
	/// </summary>
	public class ZUiChestActionPopupController : ZUiBaseWidget,
		ZIEventHandler<ZProfileEventChestUnlockingStarted>,
		ZIEventHandler<ZProfileEventChestUnlockingTimeReduced>,
		ZIEventHandler<ZProfileEventChestUnlockingCompleted>
	{
		[SerializeField]
		private StringGameobjectDictionary _chestsDictionary;
		[SerializeField]
		private Text _textChestType;
		[SerializeField]
		private Text _textRewardsCounter;
		[SerializeField]
		private Text _textUnlockTimeTotal;
		[SerializeField]
		private Text _textGemsToFinish;
		[SerializeField]
		private Text _textReduceTime;
		[SerializeField]
		private GameObject _goLayoutUnlockStart;
		[SerializeField]
		private GameObject _goLayoutUnlockFinish;
		[SerializeField]
		private ZUiTimerWidget _timerWidget;

		[Space]
		[Header("Buttons")]
		[SerializeField]
		private ZButton _closeButton;
		[SerializeField]
		private ZButton _startUnlockButton;
		[SerializeField]
		private ZButton _completeUnlockButton;
		[SerializeField]
		private ZButton _reduceTimeButton;

		/// <summary>
		/// Set from the show context, and every settings and slot lookup below goes through it or
		/// through _chestType.
		/// </summary>
		private int   _slotIndex;
		private string _chestType;
		/// <summary>
		/// Number of ad time reductions applied to the current unlock, compared against adsLimit to
		/// decide whether the ad button is shown.
		/// </summary>
		private int    _watchedAd;
		
		public ZButton closeButton                     { get { return _closeButton;          } }
		public ZButton startUnlockButton               { get { return _startUnlockButton;    } }
		public ZButton completeUnlockButton            { get { return _completeUnlockButton; } }
		public ZButton reduceTimeButton                { get { return _reduceTimeButton;     } }

		/// <summary>
		/// Each access queries the chest manager again, so values reflect the current profile, but
		/// they are only meaningful once DoWillShow has set _chestType and _slotIndex.
		/// </summary>
		public ZChestUnlockingSettings unlockingSettings { get { return ZNewGlob<ZChestManager>.instance.GetChestUnlockingSettings(_chestType); } }
		public ZChestSettings chestSettings              { get { return ZNewGlob<ZChestManager>.instance.GetChestSettings(_chestType); } }
		public ZProfileDataChestSlot slot                { get { return ZNewGlob<ZChestManager>.instance.GetSlotData(_slotIndex); } }

		protected override void DoWillShow(object context)
		{
			// Blurs the lobby background, the current screen and every shown popup except this one
			// so it stays sharp; DoWillHide disables blur on the same set.
			ZNewGlob<ZBlurManager>.instance.EnableBlur(ZNewGlob<ZUiManager>.instance.GetFrame(ZUiFrameKey.lobbyBackgroundFrame));
			ZNewGlob<ZBlurManager>.instance.EnableBlur(ZNewGlob<ZUiManager>.instance.shownScreen);
			ZNewGlob<ZBlurManager>.instance.EnableBlur(
				ZNewGlob<ZUiManager>.instance.shownPopups
				                .Where(x => x.uiName != ZUiPopupKey.chestActionPopup)
				                .Cast<ZUiBaseWidget>());

			// The context must be a boxed int slot index, since the unboxing cast fails for any
			// other type.
			_slotIndex = (int)context;
			_chestType = slot.chestType;
			// For example, a reduce list with two Ads entries and one Gems entry gives 2.
			_watchedAd = slot.reduceList.Count(x=>x.reason == ZTimeReduceReasonType.Ads);

			SetChestType(_chestType);
			UpdateSettings();
		}

		protected override void DoDidShow(object context)
		{
			// Registered here and removed in DoWillHide, so events reach the popup only while it
			// is shown.
			ZEventBus.GetBus("appLogic").RegisterHandler<ZProfileEventChestUnlockingStarted>(this);
			ZEventBus.GetBus("appLogic").RegisterHandler<ZProfileEventChestUnlockingTimeReduced>(this);
			ZEventBus.GetBus("appLogic").RegisterHandler<ZProfileEventChestUnlockingCompleted>(this);

			// A slot that is only LockedAndLoaded gets its timer started later, from the
			// UnlockingStarted handler.
			if (slot.state == ZProfileDataChestSlot.State.Unlocking)
			{
				_timerWidget.Begin();
				_timerWidget.AddUpdateCallback(UpdateTimer);
			}
		}

		protected override void DoWillHide()
		{
			ZEventBus.GetBus("appLogic").UnRegisterHandler<ZProfileEventChestUnlockingStarted>(this);
			ZEventBus.GetBus("appLogic").UnRegisterHandler<ZProfileEventChestUnlockingTimeReduced>(this);
			ZEventBus.GetBus("appLogic").UnRegisterHandler<ZProfileEventChestUnlockingCompleted>(this);
			
			ZNewGlob<ZBlurManager>.instance.DisableBlur(ZNewGlob<ZUiManager>.instance.GetFrame(ZUiFrameKey.lobbyBackgroundFrame));
			ZNewGlob<ZBlurManager>.instance.DisableBlur(ZNewGlob<ZUiManager>.instance.shownScreen);
			ZNewGlob<ZBlurManager>.instance.DisableBlur(
				ZNewGlob<ZUiManager>.instance.shownPopups
				                .Where(x => x.uiName != ZUiPopupKey.chestActionPopup)
				                .Cast<ZUiBaseWidget>());

			// Guarded because the timer may never have begun, or the completion handler may
			// already have ended it.
			if (_timerWidget.isBegun)
			{
				_timerWidget.End();
				_timerWidget.RemoveUpdateCallback(UpdateTimer);
			}
		}
		
		public void OnUnlockingStart()
		{
			StartCoroutine(CoUnsealingStart());
		}

		public void OnSpeedUpByAds()
		{
			StartCoroutine(CoSpeedUpByAds());
		}

		public void OnSpeedUpByGems()
		{
			StartCoroutine(CoSpeedUpByGems());
		}

		public void OnCloseButtonClicked()
		{
			ZNewGlob<ZUiManager>.instance.HidePopup(ZUiPopupKey.chestActionPopup);
		}

		public void Handle(ZProfileEventChestUnlockingStarted message)
		{
			if (message.slotIndex == _slotIndex)
			{
				// A fresh unlock starts with no ad reductions applied.
				_watchedAd = 0;

				_timerWidget.Begin();
				_timerWidget.AddUpdateCallback(UpdateTimer);

				SetLayoutFinishUnlock();
			}
		}

		public void Handle(ZProfileEventChestUnlockingCompleted message)
		{
			if (message.slotIndex == _slotIndex)
			{
				if (_timerWidget.isBegun)
				{
					_timerWidget.End();
					_timerWidget.RemoveUpdateCallback(UpdateTimer);
				}

				// On completion the unlock sound stops, the popup closes, and a chest-open job is
				// scheduled for this slot using the chest type carried by the event.
				ZNewGlob<ZSfxManager>.instance.Stop("btn_chest_unlock");
				ZNewGlob<ZUiManager>.instance.TryHidePopup(ZUiPopupKey.chestActionPopup);
				ZJobChestOpen job = new ZJobChestOpen(_slotIndex, message.chestType);
				job.Schedule();
			}
		}

		public void Handle(ZProfileEventChestUnlockingTimeReduced message)
		{
			// Gem reductions are ignored here, so only ad reductions count toward the ad limit.
			if (message.slotIndex == _slotIndex && message.reason == ZTimeReduceReasonType.Ads)
			{
				_watchedAd++;
				UpdateSettings();
			}
		}

		private void SetChestType(string chestType)
		{
			// Hides every chest model, then shows only the one keyed by this chest type.
			Array.ForEach(_chestsDictionary.Values.ToArray(), x=>x.SetActive(false));
			_chestsDictionary[chestType].SetActive(true);

			_textChestType.text      = string.Format(ZLocalization.String("chest_name_unlock_popup_text"), ZChestTextKeys.GetChestTypeName(chestType));
			// The counter shows the number of reward slots, for example 3 slots gives "x3".
			_textRewardsCounter.text = string.Format("x{0}", chestSettings.slots.Count);
		}

		private void UpdateSettings()
		{
			// Slots in any other state keep whatever layout is already active.
			if (slot.state == ZProfileDataChestSlot.State.LockedAndLoaded)
			{
				SetLayoutStartUnlock();
			}
			else if (slot.state == ZProfileDataChestSlot.State.Unlocking)
			{
				SetLayoutFinishUnlock();
			}

			// With adsLimit 3 the button stays visible after two ads and hides after the third;
			// the int cast truncates, so a 90-second reduction reads "-1m".
			reduceTimeButton.gameObject.SetActive(unlockingSettings.adsLimit > _watchedAd);
			_textReduceTime.text = string.Format("-{0}m", (int)unlockingSettings.adsReduceTime.TotalMinutes);
		}
		
		private void SetLayoutStartUnlock()
		{
			TimeSpan unlockLeftTime = ZNewGlob<ZChestManager>.instance.GetUnlockingLeftTime(_slotIndex);

			// TimeSpan.Hours excludes days and minutes, so 1 day 2h30m shows "2h" and 45 minutes
			// shows "0h".
			_textUnlockTimeTotal.text = string.Format("{0:D1}h", unlockLeftTime.Hours);

			_timerWidget.isVisible = false;
			_goLayoutUnlockStart.SetActive(true);
			_goLayoutUnlockFinish.SetActive(false);
		}
		
		private void SetLayoutFinishUnlock()
		{
			_timerWidget.isVisible = true;
			// A lambda rather than a snapshot, so each call reads the current left time, duration
			// and progress.
			_timerWidget.Setup(()=> new ZUiTimerWidget.Progress
			{
				leftTime = ZNewGlob<ZChestManager>.instance.GetUnlockingLeftTime(_slotIndex),
				duration = unlockingSettings.duration,
				value    = ZNewGlob<ZChestManager>.instance.GetUnlockingProgress(_slotIndex)
			}, .25f);

			int gems = ZNewGlob<ZChestManager>.instance.GetUnlockingPriceToComplete(_slotIndex);
			// A price of zero shows the localized free label instead of a number.
			_textGemsToFinish.text = gems > 0 ? ZMenuUtils.GetString(gems) : ZLocalization.String("free_cost");

			_goLayoutUnlockStart.SetActive(false);
			_goLayoutUnlockFinish.SetActive(true);
		}

		private void UpdateTimer()
		{
			// Called by the timer widget while running, so the gem price is recomputed each tick
			// instead of only when the layout is set.
			int gems = ZNewGlob<ZChestManager>.instance.GetUnlockingPriceToComplete(_slotIndex);
			_textGemsToFinish.text = gems > 0 ? ZMenuUtils.GetString(gems) : ZLocalization.String("free_cost");
		}

		private IEnumerator CoUnsealingStart()
		{
			// The earlier interactable states are saved and restored afterwards instead of forcing
			// the buttons back on.
			bool startButtonInteractable = startUnlockButton.interactable;
			startUnlockButton.interactable = false;
			bool closeButtonInteractable = closeButton.interactable;
			closeButton.interactable = false;

			ZJobChestUnlockingStart job = new ZJobChestUnlockingStart(_slotIndex);
			// The switch to the finish layout comes from the UnlockingStarted event, not from this
			// coroutine.
			yield return this.ScheduleAndWaitJob(job);

			startUnlockButton.interactable = startButtonInteractable;
			closeButton.interactable = closeButtonInteractable;
		}

		private IEnumerator CoSpeedUpByAds()
		{
			bool reduceTimeButtonInteractable = reduceTimeButton.interactable;
			reduceTimeButton.interactable = false;
			bool closeButtonInteractable = closeButton.interactable;
			closeButton.interactable = false;
			bool completeUnlockButtonInteractable =  completeUnlockButton.interactable;
			completeUnlockButton.interactable = false;

			// When settings are missing, no job runs, but the speed-up event is still sent and the
			// buttons are restored.
			if (unlockingSettings != null)
			{
				// Wraps the slot's running unlock job with an ad job and a profile command that
				// cuts adsReduceTime with reason Ads; a resulting TimeReduced event with that
				// reason is what increments _watchedAd.
				yield return this.ScheduleAndWaitJob(new ZJobTimeTaskReduceDuration(
					job: 		ZNewGlob<ZChestManager>.instance.GetUnlockingJob(_slotIndex),
					extraJob: 	new ZJobAdShow("speed_up_chest"),
					command:  	new ZProfileCmdChestUnlockingTimeReduce
					{
						value     = unlockingSettings.adsReduceTime,
						reason    = ZTimeReduceReasonType.Ads,
						slotIndex = _slotIndex
					}));
			}
			
			this.SendEvent("chest_unlocking_speed_up");

			reduceTimeButton.interactable = reduceTimeButtonInteractable;
			closeButton.interactable = closeButtonInteractable;
			completeUnlockButton.interactable = completeUnlockButtonInteractable;
		}

		private IEnumerator CoSpeedUpByGems()
		{
			bool reduceTimeButtonInteractable = reduceTimeButton.interactable;
			reduceTimeButton.interactable = false;
			bool closeButtonInteractable = closeButton.interactable;
			closeButton.interactable = false;
			bool completeUnlockButtonInteractable =  completeUnlockButton.interactable;
			completeUnlockButton.interactable = false;

			if (unlockingSettings != null)
			{
				// The price is read once before scheduling; the sequence checks the balance and
				// then tries to spend, and the command reduces by the full unlock duration so the
				// remaining time is cleared.
				int gems = ZNewGlob<ZChestManager>.instance.GetUnlockingPriceToComplete(_slotIndex);

				yield return this.ScheduleAndWaitJob(new ZJobTimeTaskReduceDuration(
					job: 		ZNewGlob<ZChestManager>.instance.GetUnlockingJob(_slotIndex),
					extraJob: 	new ZJobSequenceBreakable(
						new ZJobCheckEnoughGems(gems), 
						new ZJobTrySpentGems(gems, "speed_up_chest_unlocking", new System.Collections.Generic.Dictionary<string, string>
					    {
				    		{ "chest", _chestType }
						})),
					command:  	new ZProfileCmdChestUnlockingTimeReduce
					{
						value     = unlockingSettings.duration,
						reason    = ZTimeReduceReasonType.Gems,
						slotIndex = _slotIndex
					}));
			}
			
			// Sent whether or not the gem spend succeeded.
			this.SendEvent("chest_unlocking_speed_up");

			reduceTimeButton.interactable = reduceTimeButtonInteractable;
			closeButton.interactable = closeButtonInteractable;
			completeUnlockButton.interactable = completeUnlockButtonInteractable;
		}
	}
}
