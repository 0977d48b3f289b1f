/*
 * Locks down the lobby for a tutorial step about opening a chest, and holds coroutines that guide
 * the player through unlocking it. CoExecute runs DisableWidgets, which makes the lobby widgets
 * and several lobby and HUD controls non-interactable and hides the offer widget, then yields
 * once. CoShowChestDialog makes sure the lobby screen is up and clears the loading and splash
 * popups. CoOpenChest unlocks the chest machine, the "tutorial2" slot and the chest popup buttons
 * in turn, points the tutorial arrow at each, and waits for chest unlock events on the "appLogic"
 * bus.
 */
using System.Collections;
using System.Linq;
using FenriNo.AppLogic.Chest.Client.Ui;
using FenriNo.AppLogic.Chest.Common.Profile;
using FenriNo.Common.Jobs;
using FenriNo.Common.Messaging;
using FenriNo.Menu.Popups.Tutorial;
using FenriNo.Menu.Screens;
using JalriNor;
using JalriNor.Global;
using JalriNor.Skeleton;
using UnityEngine;

namespace FenriNo.AppLogic.Tutorial.Client
{
	public class ZJobTutorialStep12_1 : ZJobBaseTutorialStep
	{

		/// <summary>
		/// Resolved through GetScreenController on every read rather than stored in a field; the
		/// other controller properties work the same way.
		/// </summary>
		public ZUiLobbyScreenController lobbyScreenController
		{
			get { return GetScreenController<ZUiLobbyScreenController>("lobby_screen"); }
		}

		public ZUiChestActionPopupController chestActionPopupController
		{
			get { return GetPopupController<ZUiChestActionPopupController>(ZUiPopupKey.chestActionPopup); }
		}

		public Menu.Frames.ZUiLobbyHudFrameController lobbyHudFrameController
		{
			get { return GetFrameController<Menu.Frames.ZUiLobbyHudFrameController>(ZUiFrameKey.lobbyHudFrame); }
		}

		protected override IEnumerator CoExecute()
		{
			DisableWidgets();

			yield return null;
		}

		private void DisableWidgets()
        {
			// Each widget from GetWidgets is made non-interactable, but its visibility is left
			// unchanged.
			var widgetIter = lobbyScreenController.GetWidgets().GetEnumerator();
			while (widgetIter.MoveNext())
            {
				var widget = widgetIter.Current;
				widget.isInteractable = false;
			}

			lobbyScreenController.raidButton.interactable = false;
			lobbyScreenController.helpButton.interactable = false;
			lobbyScreenController.leagueKingsButton.interactable = false;
			lobbyScreenController.leaguesButton.interactable = false;

			// The offer widget is hidden, not just disabled; GetWidget's result is used directly,
			// so the lobby must contain such a widget.
			var offerLobbyWidget = lobbyScreenController.GetWidget<Offer.Client.Ui.ZUiOfferLobbyWidget>();
			offerLobbyWidget.isVisible = false;

			lobbyHudFrameController.gemsWidget.isInteractable = false;
		}

		private IEnumerator CoShowChestDialog()
		{
			// The lobby is shown only if it is not already up, and in that case one frame is
			// yielded before the popups are hidden; when it is already shown, no frame is spent.
			if (!ZNewGlob<ZUiManager>.instance.IsScreenShown("lobby_screen"))
			{
				ZNewGlob<ZUiManager>.instance.ShowScreen("lobby_screen", null);
				yield return null;
			}

			ZNewGlob<ZUiManager>.instance.TryHidePopup(ZUiPopupKey.loadingPopup);
			ZNewGlob<ZUiManager>.instance.TryHidePopup(ZUiPopupKey.splashPopup);
		}

		private IEnumerator CoOpenChest()
		{
			ZNewGlob<ZUiManager>.instance.ShowPopup(ZUiPopupKey.tutorialTooltipPopup, "tooltip_18");

			var chestMachine = lobbyScreenController.chestMashineLobbyWidget;
			chestMachine.isInteractable = true;

			// Takes the first slot whose chestType is "tutorial2"; if none matches, the arrow and
			// popup wait are skipped and the code goes straight to locking the close button and
			// waiting for the unlock-start event.
			var chest = chestMachine.GetSlotWidgets().FirstOrDefault(x => x.chestType == "tutorial2");
			if (chest != null)
            {
				chest.isInteractable = true;

				ZNewGlob<ZUiTutorialArrow>.instance.Show(chest.GetComponent<RectTransform>(), -20);

				// The negated WaitWhile condition holds the coroutine until the chest action popup
				// opens, which happens once the player taps the highlighted chest.
				yield return new WaitWhile(() => !ZNewGlob<ZUiManager>.instance.IsPopupShown(ZUiPopupKey.chestActionPopup));

				ZNewGlob<ZUiTutorialArrow>.instance.TryHide();
				ZNewGlob<ZUiTutorialArrow>.instance.Show(chestActionPopupController.startUnlockButton.GetComponent<RectTransform>(), 40);

				chestActionPopupController.startUnlockButton.interactable = true;
			}

			// Close stays locked through both unlock events and is only re-enabled after the
			// completion event, so the popup cannot be dismissed midway.
			chestActionPopupController.closeButton.interactable = false;

			// The wait job sits in _executingJobs only while ScheduleAndWaitJob is pending, and is
			// removed as soon as it returns.
			var jobWaitChestUnlockingStarted = new ZJobWaitEvent<ZProfileEventChestUnlockingStarted>(ZEventBus.GetBus("appLogic"));
			_executingJobs.Add(jobWaitChestUnlockingStarted);
			yield return ScheduleAndWaitJob(jobWaitChestUnlockingStarted);
			_executingJobs.Remove(jobWaitChestUnlockingStarted);

			ZNewGlob<ZUiTutorialArrow>.instance.TryHide();
			// The tooltip popup is hidden before it is shown again, so the text switches from
			// tooltip_18 to tooltip_19.
			ZNewGlob<ZUiManager>.instance.TryHidePopup(ZUiPopupKey.tutorialTooltipPopup);
			ZNewGlob<ZUiManager>.instance.ShowPopup(ZUiPopupKey.tutorialTooltipPopup, "tooltip_19");

			ZNewGlob<ZUiTutorialArrow>.instance.Show(chestActionPopupController.completeUnlockButton.GetComponent<RectTransform>(), -40);
			chestActionPopupController.completeUnlockButton.interactable = true;

			var jobWaitChestUnlockingCompleted = new ZJobWaitEvent<ZProfileEventChestUnlockingCompleted>(ZEventBus.GetBus("appLogic"));
			_executingJobs.Add(jobWaitChestUnlockingCompleted);
			yield return ScheduleAndWaitJob(jobWaitChestUnlockingCompleted);
			_executingJobs.Remove(jobWaitChestUnlockingCompleted);

			ZNewGlob<ZUiTutorialArrow>.instance.TryHide();
			ZNewGlob<ZUiManager>.instance.TryHidePopup(ZUiPopupKey.tutorialTooltipPopup);
			chestActionPopupController.closeButton.interactable = true;

			// This pair of waits first waits until the reward popup appears, then until it closes,
			// so the coroutine ends only after the player dismisses the rewards.
			yield return new WaitWhile(() => !ZNewGlob<ZUiManager>.instance.IsPopupShown(ZUiPopupKey.chestRewardPopup));
			yield return new WaitWhile(() => ZNewGlob<ZUiManager>.instance.IsPopupShown(ZUiPopupKey.chestRewardPopup));
		}
	}
}
