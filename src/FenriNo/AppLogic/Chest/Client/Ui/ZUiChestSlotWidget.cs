/*
 * Displays one chest slot and keeps it in step with chest events for its slot index. Setup sets
 * the state and chest type and redraws. While the widget is shown it listens on the app-logic
 * event bus, and each handler ignores other slots, updates the state and redraws. UpdateView picks
 * the chest sprite and particles from the type, then sets image, timer and price visibility per
 * state, starting a polled countdown while unlocking. OnClick routes by state to the chest action
 * popup or to an open job.
 */
using UnityEngine;
using UnityEngine.UI;
using JalriNor.Global;
using FenriNo.Common.Messaging;
using FenriNo.AppLogic.Shop.Client.Ui;
using FenriNo.AppLogic.Chest.Common;
using FenriNo.AppLogic.Chest.Common.Profile;
using FenriNo.AppLogic.Chest.Common.Reward;
using FenriNo.AppLogic.League.Client.Ui;
using FenriNo.AppLogic.Reward.Client.Ui;
using FenriNo.AppLogic.Reward.Common.Settings;
using FenriNo.AppLogic.Time.Common.Profile;
using FenriNo.AppLogic.Offer.Client.Ui;
using FenriNo.AppLogic.Upgrade.Common.Reward;
using FenriNo.Gameplay.Common.Settings;
using FenriNo.Menu.Widgets;
using FenriNo.Skeleton.Events;
using FenriNo.Skeleton.Messages;
using FenriNo.Menu.Utils;
using JalriNor.Localization;

namespace FenriNo.AppLogic.Chest.Client.Ui
{
	public class ZUiChestSlotWidget : ZUiInteractableWidget,
		ZIEventHandler<ZProfileEventChestUnlockingStarted>,
		ZIEventHandler<ZProfileEventChestUnlockingCompleted>,
		ZIEventHandler<ZProfileEventChestRewardsConsumed>
	{
		[SerializeField] private int _slotIndex;
		[SerializeField] private Sprite _spriteChestWooden;
		[SerializeField] private Sprite _spriteChestGolden;
		[SerializeField] private Image _chestImage;
		[SerializeField] private ZUiTimerWidget _timerWidget;
		[SerializeField] private ZUiChestPriceWidget _priceWidget;
		[SerializeField] private ZButton _button;
		[SerializeField] private RectTransform _rectTrSlotHome;
		
		[SerializeField] private GameObject _goParticleGoldUnlocking;
		[SerializeField] private GameObject _goParticleWoodenUnlocking;
		[SerializeField] private GameObject _goParticleUnlocked;
		
		private ZRewardChestSettings _chestReward;
	
		public int slotIndex { get { return _slotIndex; } }
		public Vector3 homePosition { get { return _rectTrSlotHome.localPosition; } }
		public ZProfileDataChestSlot.State slotState { get; private set; }
		public string chestType { get; private set; }

		#region IZUiWidget

		protected override void DoDidShow(object context)
		{
			ZEventBus.GetBus("appLogic").RegisterHandler<ZProfileEventChestUnlockingStarted>(this);
			ZEventBus.GetBus("appLogic").RegisterHandler<ZProfileEventChestUnlockingCompleted>(this);
			ZEventBus.GetBus("appLogic").RegisterHandler<ZProfileEventChestRewardsConsumed>(this);
			// The timer is ended on hide, so a slot still unlocking restarts its countdown and
			// price refresh when shown again.
			if (slotState == ZProfileDataChestSlot.State.Unlocking)
			{
				_timerWidget.Begin();
				_timerWidget.AddUpdateCallback(OnTimerUpdate);
			}
		}

		protected override void DoWillHide()
		{
			ZEventBus.GetBus("appLogic").UnRegisterHandler<ZProfileEventChestUnlockingStarted>(this);
			ZEventBus.GetBus("appLogic").UnRegisterHandler<ZProfileEventChestUnlockingCompleted>(this);
			ZEventBus.GetBus("appLogic").UnRegisterHandler<ZProfileEventChestRewardsConsumed>(this);
			// Only a running timer is ended and loses its price-refresh callback.
			if (_timerWidget.isBegun)
			{
				_timerWidget.End();
				_timerWidget.RemoveUpdateCallback(OnTimerUpdate);
			}
		}

		protected override void DoSetInteraction(bool value)
		{
			_button.interactable = value;
		}

		#endregion	

		#region ZIEventHandler
	
		/// <summary>
		/// Begins the timer before UpdateView, which installs the progress provider for the
		/// Unlocking state.
		/// </summary>
		public void Handle(ZProfileEventChestUnlockingStarted message)
		{
		    if (message.slotIndex == slotIndex)
			{
				slotState = ZProfileDataChestSlot.State.Unlocking;
				_timerWidget.Begin();
				_timerWidget.AddUpdateCallback(OnTimerUpdate);
				
				UpdateView();
			}
		}

		public void Handle(ZProfileEventChestUnlockingCompleted message)
		{
		    if (message.slotIndex == slotIndex)
			{
				slotState = ZProfileDataChestSlot.State.Unlocked;
				_timerWidget.End();
				_timerWidget.RemoveUpdateCallback(OnTimerUpdate);
				UpdateView();
			}
		}

		public void Handle(ZProfileEventChestRewardsConsumed message)
		{
		    if (message.slotIndex == slotIndex)
			{
				// With an empty chest type neither sprite branch in UpdateView matches, and the
				// Empty case hides the image.
				slotState = ZProfileDataChestSlot.State.Empty;
				chestType = string.Empty;
				UpdateView();
			}
		}

		#endregion

		public void Setup(ZProfileDataChestSlot.State slotState, string chestType)
		{
			this.slotState = slotState;
			this.chestType = chestType;
			UpdateView();
		    
		}

		public void OnClick()
		{
			// Clicks do nothing unless the widget is interactable.
			if (!isInteractable)
				return;
			switch (slotState)
			{
				case ZProfileDataChestSlot.State.Empty:
					break;
				case ZProfileDataChestSlot.State.LockedAndLoaded:
				case ZProfileDataChestSlot.State.Unlocking:
					// A value of -1 means no slot is unlocking, so the popup opens for this slot;
					// otherwise it opens for the slot already unlocking. For example, clicking
					// slot 2 while slot 0 unlocks opens it for slot 0.
					var unlockingSlot = ZChestManager.instance.GetUnlockingSlot();
					ZUiManager.instance.ShowPopup(ZUiPopupKey.chestActionPopup, unlockingSlot == -1 ? _slotIndex : unlockingSlot, null);
					break;
				case ZProfileDataChestSlot.State.Unlocked:
					// An unlocked chest is opened by scheduling a job with this slot's index and
					// chest type.
					var job = new ZJobChestOpen(_slotIndex, chestType);
					job.Schedule();
					break;
				default:
					break;
			}
		}

		private void UpdateView()
		{
			_goParticleUnlocked.SetActive(slotState == ZProfileDataChestSlot.State.Unlocked);
			
			// Both unlocking particles are switched off first, so a type outside the two lists
			// below shows neither and keeps the current sprite.
			_goParticleWoodenUnlocking.SetActive(false);
			_goParticleGoldUnlocking.SetActive(false);
			
			// Wooden and the first two tutorial types use the wooden sprite, and its particle runs
			// only while Unlocking.
			if (chestType == "wooden" || 
			    chestType == "tutorial1" ||
			    chestType == "tutorial2")
			{
				_chestImage.sprite = _spriteChestWooden;
				_goParticleGoldUnlocking.SetActive(false);
				_goParticleWoodenUnlocking.SetActive(slotState == ZProfileDataChestSlot.State.Unlocking);
			}
				
			// Gold and the last two tutorial types use the golden sprite, with the gold particle
			// only while Unlocking.
			if (chestType == "gold" || 
			    chestType == "tutorial3" || 
			    chestType == "tutorial4")
			{
				_chestImage.sprite = _spriteChestGolden;
				_goParticleGoldUnlocking.SetActive(slotState == ZProfileDataChestSlot.State.Unlocking);
				_goParticleWoodenUnlocking.SetActive(false);
			}

			
			switch (slotState)
			{
				case ZProfileDataChestSlot.State.LockedAndLoaded:
					_chestImage.gameObject.SetActive(true);
					_button.interactable = true;
					_timerWidget.isVisible = false;
					_timerWidget.End();
					_priceWidget.isVisible = false;
					break;
				case ZProfileDataChestSlot.State.Unlocked:
					_button.interactable = true;
					_chestImage.gameObject.SetActive(true);
					_timerWidget.isVisible = false;
					_timerWidget.End();
					_priceWidget.isVisible = true;
					_priceWidget.priceText = ZLocalization.String("chest_ready_text");
					break;
				case ZProfileDataChestSlot.State.Unlocking:
					_button.interactable = true;
					_chestImage.gameObject.SetActive(true);
					_timerWidget.isVisible = true;
					// Provider polled by the timer with a 0.25 interval, reading this slot's left
					// time and progress from the chest manager.
					_timerWidget.Setup(() => new ZUiTimerWidget.Progress
					{
						leftTime = ZChestManager.instance.GetUnlockingLeftTime(_slotIndex),
						value = ZChestManager.instance.GetUnlockingProgress(_slotIndex)
					}, .25f);
					_priceWidget.isVisible = true;
					var price = ZChestManager.instance.GetUnlockingPriceToComplete(_slotIndex);
					// A price of 0 or less shows the localized free text instead of a number.
					_priceWidget.priceText = price > 0 ? ZMenuUtils.GetString(price) : ZLocalization.String("free_cost");
					break;
				case ZProfileDataChestSlot.State.Empty:
					_chestImage.gameObject.SetActive(false);
					_button.interactable = false;
					_timerWidget.isVisible = false;
					_timerWidget.End();
					_priceWidget.isVisible = false;
					break;
			}
			
			// Applied for every state, after the per-state visibility above.
			_priceWidget.ApplyState(slotState);
		}

		/// <summary>
		/// Registered as a timer update callback while Unlocking, so the price label is re-read
		/// from the chest manager on each tick.
		/// </summary>
		private void OnTimerUpdate()
		{
			var price = ZChestManager.instance.GetUnlockingPriceToComplete(_slotIndex);
			_priceWidget.priceText = price > 0 ? ZMenuUtils.GetString(price) : ZLocalization.String("free_cost");
		}
	}
}
