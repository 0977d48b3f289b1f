/*
 * Runs one lobby tutorial step as a coroutine: it locks most lobby controls, shows a dialog,
 * grants a tutorial chest and then walks the player through starting and completing that chest's
 * unlock. CoExecute runs DisableWidgets, CoShowMissions and CoOpenChest in that order. Waiting
 * jobs are kept in _executingJobs while they run. The handler for the chest animation is attached
 * and detached around the grant, and DoForceFetch also detaches it.
 */
using System;
using System.Collections;
using System.Linq;
using UnityEngine;
using FenriNo.AppLogic.Chest.Client;
using FenriNo.AppLogic.Chest.Client.Ui;
using FenriNo.AppLogic.Chest.Common.Profile;
using FenriNo.AppLogic.Chest.Common.Settings;
using FenriNo.AppLogic.Mission.Client.Ui;
using FenriNo.AppLogic.Offer.Client.Ui;
using FenriNo.AppLogic.Settings.Common;
using FenriNo.Common.Jobs;
using FenriNo.Common.Messaging;
using FenriNo.Menu.Frames;
using FenriNo.Menu.Jobs;
using FenriNo.Menu.Popups.Tutorial;
using FenriNo.Menu.Screens;
using FenriNo.Menu.Widgets;
using JalriNor;
using JalriNor.Global;
using JalriNor.Skeleton;

namespace FenriNo.AppLogic.Tutorial.Client {
[ZAttTutorialStep(index = 7)]
public class ZJobTutorialStep8 : ZJobBaseTutorialStep
{
	/// <summary>
	/// Set by OnChestGenerated when the chest machine's receive animation ends; CoShowMissions
	/// polls it to know the granted chest is on screen.
	/// </summary>
	private bool _chestGenerated;

	public ZUiLobbyScreenController lobbyScreenController
	{
		get
		{
			return this.GetScreenController<ZUiLobbyScreenController>("lobby_screen");
		}
	}
	
	public ZUiLobbyHudFrameController lobbyHudFrameController
	{
		get
		{
			return this.GetFrameController<ZUiLobbyHudFrameController>(ZUiFrameKey.lobbyHudFrame);
		}
	}
	
	public ZUiMissionLobbyWidget missionLobbyWidget
	{
		get
		{
			return this.lobbyScreenController.GetWidget<ZUiMissionLobbyWidget>();
		}
	}
	
	public ZUiMissionsPopupController missionsPopupController
	{
		get
		{
			return this.GetPopupController<ZUiMissionsPopupController>("missions_popup");
		}
	}
	
	public ZUiChestActionPopupController chestActionPopupController
	{
		get
		{
			return this.GetPopupController<ZUiChestActionPopupController>(ZUiPopupKey.chestActionPopup);
		}
	}

	/// <summary>
	/// Widgets are locked first so the player can't act while the dialog and chest animation play;
	/// opening the chest relies on the chest existing, so the two coroutines run in sequence.
	/// </summary>
	protected override IEnumerator CoExecute()
	{
		this.DisableWidgets();
		yield return this.CoShowMissions();
		yield return this.CoOpenChest();
		yield break;
	}

	protected override void DoForceFetch(ZAnsSimple ans, ref ZIJob restoringJob)
	{
		// Detaches the animation callback before the base restore, so a forced fetch that
		// interrupts the wait leaves no handler on the lobby widget.
		this.lobbyScreenController.chestMashineLobbyWidget.chestReciveAnimationFinishHandler -= this.OnChestGenerated;
		base.DoForceFetch(ans, ref restoringJob);
	}

	private void DisableWidgets()
	{
		// Every lobby widget is shown but locked; the lines after this hide or lock specific
		// controls on top of that baseline.
		foreach (ZUiInteractableWidget widget in this.lobbyScreenController.GetWidgets())
		{
			widget.isVisible = true;
			widget.isInteractable = false;
		}
		this.missionLobbyWidget.isVisible = false;
		this.lobbyScreenController.raidButton.interactable = false;
		this.lobbyScreenController.helpButton.interactable = false;
		this.lobbyScreenController.leagueKingsButton.interactable = false;
		this.lobbyScreenController.leaguesButton.interactable = false;
		this.lobbyScreenController.chestMashineLobbyWidget.isInteractable = false;
		this.lobbyScreenController.GetWidget<ZUiOfferLobbyWidget>().isVisible = false;
		this.lobbyHudFrameController.gemsWidget.isInteractable = false;
	}

	private IEnumerator CoShowMissions()
	{
		// The screen is shown only when absent, and one frame is yielded so it can set up before
		// popups are hidden.
		if (!ZNewGlob<ZUiManager>.instance.IsScreenShown("lobby_screen"))
		{
			ZNewGlob<ZUiManager>.instance.ShowScreen("lobby_screen", null);
			yield return null;
		}
		ZNewGlob<ZUiManager>.instance.TryHidePopup(ZUiPopupKey.loadingPopup, null);
		ZNewGlob<ZUiManager>.instance.TryHidePopup(ZUiPopupKey.splashPopup, null);
		yield return new WaitForSeconds(0.5f);
		ZJobShowDialog jobShowDialog = new ZJobShowDialog("tutorial_dialog_16");
		this._executingJobs.Add(jobShowDialog);
		yield return this.ScheduleAndWaitJob(jobShowDialog);
		this._executingJobs.Remove(jobShowDialog);

		// Subscribes before the chest job is scheduled so the animation-finish event can't fire
		// before the handler is in place.
		this.lobbyScreenController.chestMashineLobbyWidget.chestReciveAnimationFinishHandler += this.OnChestGenerated;
		// Resets the flag so a true value from an earlier run doesn't end the wait below at once.
		this._chestGenerated = false;
		ZChestGeneralSettings zchestGeneralSettings = ZSettingsManager.instance.GetSettings<ZChestGeneralSettings>(Array.Empty<object>());
		// The chest is added with a value three below starsToNewChest; for example a setting of 10
		// passes 7.
		ZJobChestAdd chestAddJob = new ZJobChestAdd("tutorial1", zchestGeneralSettings.starsToNewChest - 3);
		yield return this.ScheduleAndWaitJob(chestAddJob);
		// Polls each frame until OnChestGenerated sets the flag, then the handler is removed.
		yield return new WaitWhile(() => !this._chestGenerated);
		this.lobbyScreenController.chestMashineLobbyWidget.chestReciveAnimationFinishHandler -= this.OnChestGenerated;
		yield break;
	}

	private void OnChestGenerated()
	{
		this._chestGenerated = true;
	}

	private IEnumerator CoOpenChest()
	{
		ZNewGlob<ZUiManager>.instance.ShowPopup(ZUiPopupKey.tutorialTooltipPopup, "tooltip_18", null, false);
		this.lobbyScreenController.chestMashineLobbyWidget.isInteractable = true;
		// FirstOrDefault gives null when no slot holds a "tutorial1" chest; then the arrow and
		// start-button steps are skipped, but the unlock-start event is still awaited.
		ZUiChestSlotWidget chestSlotWidget = this.lobbyScreenController.chestMashineLobbyWidget.GetSlotWidgets().FirstOrDefault((ZUiChestSlotWidget x) => x.chestType == "tutorial1");
		if (chestSlotWidget != null)
		{
			ZNewGlob<ZUiTutorialArrow>.instance.Show(chestSlotWidget.GetComponent<RectTransform>(), -20f);
			// Waits for the player to tap the highlighted slot and open the chest action popup
			// before moving the arrow to the start button.
			yield return new WaitWhile(() => !ZNewGlob<ZUiManager>.instance.IsPopupShown(ZUiPopupKey.chestActionPopup));
			ZNewGlob<ZUiTutorialArrow>.instance.TryHide();
			ZNewGlob<ZUiTutorialArrow>.instance.Show(this.chestActionPopupController.startUnlockButton.GetComponent<RectTransform>(), 40f);
			this.chestActionPopupController.startUnlockButton.interactable = true;
		}
		// The close button stays locked through both unlock stages and is unlocked only once the
		// action popup has closed.
		this.chestActionPopupController.closeButton.interactable = false;
		ZJobWaitEvent<ZProfileEventChestUnlockingStarted> waitForStartChestUnlockingJob = new ZJobWaitEvent<ZProfileEventChestUnlockingStarted>(ZEventBus.GetBus("appLogic"));
		this._executingJobs.Add(waitForStartChestUnlockingJob);
		yield return this.ScheduleAndWaitJob(waitForStartChestUnlockingJob);
		this._executingJobs.Remove(waitForStartChestUnlockingJob);
		ZNewGlob<ZUiTutorialArrow>.instance.TryHide();
		ZNewGlob<ZUiManager>.instance.TryHidePopup(ZUiPopupKey.tutorialTooltipPopup, null);
		ZNewGlob<ZUiManager>.instance.ShowPopup(ZUiPopupKey.tutorialTooltipPopup, "tooltip_19", null, false);
		ZNewGlob<ZUiTutorialArrow>.instance.Show(this.chestActionPopupController.completeUnlockButton.GetComponent<RectTransform>(), -40f);
		this.chestActionPopupController.completeUnlockButton.interactable = true;
		ZJobWaitEvent<ZProfileEventChestUnlockingCompleted> waitForCompleteChestUnlockingJob = new ZJobWaitEvent<ZProfileEventChestUnlockingCompleted>(ZEventBus.GetBus("appLogic"));
		this._executingJobs.Add(waitForCompleteChestUnlockingJob);
		yield return this.ScheduleAndWaitJob(waitForCompleteChestUnlockingJob);
		this._executingJobs.Remove(waitForCompleteChestUnlockingJob);
		ZNewGlob<ZUiTutorialArrow>.instance.TryHide();
		ZNewGlob<ZUiManager>.instance.TryHidePopup(ZUiPopupKey.tutorialTooltipPopup, null);
		// After the unlock completes, waits for the action popup to close, then for the reward
		// popup to open and close, so the step ends only after the reward is dismissed.
		yield return new WaitWhile(() => ZNewGlob<ZUiManager>.instance.IsPopupShown(ZUiPopupKey.chestActionPopup));
		this.chestActionPopupController.closeButton.interactable = true;
		yield return new WaitWhile(() => !ZNewGlob<ZUiManager>.instance.IsPopupShown(ZUiPopupKey.chestRewardPopup));
		yield return new WaitWhile(() => ZNewGlob<ZUiManager>.instance.IsPopupShown(ZUiPopupKey.chestRewardPopup));
		yield break;
	}
}
}
