/*
 * Two consecutive tutorial steps (indexes 10 and 11) drive the lobby through getting and opening a
 * "tutorial3" chest. Step 10 registers a strategy whose job shows lobby events and a missions
 * tooltip. It then waits until a "tutorial3" chest lands in a profile chest slot and its receive
 * animation finishes, and swaps in a ZJobTutorialShowEvents strategy. Step 11 points the player at
 * that chest's slot and waits in turn for the chest action popup, the unlock-started event, the
 * unlock-completed event, and the reward popup opening and closing. Waits either schedule
 * ZJobWaitEvent jobs on the "appLogic" bus or poll bool flags that event handlers set.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using JalriNor;
using JalriNor.Global;
using JalriNor.Skeleton;
using FenriNo.AppLogic.Chest.Client;
using FenriNo.AppLogic.Chest.Client.Ui;
using FenriNo.AppLogic.Chest.Common.Profile;
using FenriNo.AppLogic.Mission.Client.Ui;
using FenriNo.AppLogic.Offer.Client.Ui;
using FenriNo.AppLogic.Pve.Client.Ui;
using FenriNo.AppLogic.Tutorial.Jobs;
using FenriNo.Common.Jobs;
using FenriNo.Common.Messaging;
using FenriNo.Menu.Frames;
using FenriNo.Menu.Jobs;
using FenriNo.Menu.Popups.Tutorial;
using FenriNo.Menu.Screens;
using FenriNo.Menu.Strategy;
using FenriNo.Menu.Utils;
using FenriNo.Menu.Widgets;

namespace FenriNo.AppLogic.Tutorial.Client {
	/// <summary>
	/// The step's whole flow runs in CoExecute; DoForceFetch only detaches the handlers that
	/// CoWaitCompleteMission may have left attached.
	/// </summary>
	[ZAttTutorialStep(index = 10)]
	public class ZJobTutorialStep14_0 : ZJobBaseTutorialStep {

		protected override IEnumerator CoExecute() {
			this.DisableWidgets();
			// The resolver's RemoveAll is called with 10 before any strategy is added, so this
			// step starts from a cleared set of those entries.
			ZNewGlob<ZJobStrategyResolver>.instance.RemoveAll(10);
			ZJobStrategy strategy = new ZJobStrategy(new ZTutorialCondition(),
			                                         () => new ZJobTutorialStep14_0.JobShowEvents());
			// The same strategy reference is kept so the exact instance can be removed once the
			// mission wait ends.
			ZNewGlob<ZJobStrategyResolver>.instance.Add(strategy, ZStrategyPriority.tutorialLobbyVisit);
			yield return this.CoWaitCompleteMission();
			ZNewGlob<ZJobStrategyResolver>.instance.Remove(strategy);
			// The replacement strategy is never removed here, so it stays registered after this
			// step returns.
			strategy = new ZJobStrategy(new ZTutorialCondition(),
			                            () => new ZJobTutorialShowEvents());
			ZNewGlob<ZJobStrategyResolver>.instance.Add(strategy, ZStrategyPriority.tutorialLobbyVisit);
			yield break;
		}

		/// <summary>
		/// The coroutine can be cut short while either handler is attached, so both are detached
		/// here; removing a delegate that is not subscribed leaves a C# event unchanged.
		/// </summary>
		protected override void DoForceFetch(ZAnsSimple ans, ref ZIJob restoringJob) {
			this.lobbyScreenController.chestMashineLobbyWidget.chestReciveAnimationFinishHandler -= this.OnChestGenerated;
			this.lobbyScreenController.eventWillShow -= new ZUiBaseWidget.widgetEventHandler(this.OnLobbyScreenWillShow);
			base.DoForceFetch(ans, ref restoringJob);
		}

		/// <summary>
		/// Each of these properties looks the controller up again on every access rather than
		/// caching it.
		/// </summary>
		public ZUiLobbyScreenController lobbyScreenController {
			get { return this.GetScreenController<ZUiLobbyScreenController>("lobby_screen"); }
		}

		public ZUiPveMapScreenController pveMapScreenController {
			get { return this.GetScreenController<ZUiPveMapScreenController>("pve_screen"); }
		}

		public ZUiMissionsPopupController missionsPopupController {
			get { return this.GetPopupController<ZUiMissionsPopupController>("missions_popup"); }
		}

		public ZUiLobbyHudFrameController lobbyHudFrameController {
			get { return this.GetFrameController<ZUiLobbyHudFrameController>(ZUiFrameKey.lobbyHudFrame); }
		}

		/// <summary>
		/// Despite the method's name, most lobby widgets and buttons, the gems widget, the missions
		/// popup and the PVE raid and back buttons are set interactable here. Only the chest
		/// machine is locked and the offer widget hidden. CoExecute calls it once, and
		/// OnLobbyScreenWillShow calls it again each time the lobby is about to show while the
		/// chest wait runs.
		/// </summary>
		private void DisableWidgets() {
			foreach (ZUiInteractableWidget zuiInteractableWidget in
					this.lobbyScreenController.GetWidgets()) {
				zuiInteractableWidget.isInteractable = true;
			}

			this.lobbyScreenController.raidButton.interactable = true;
			this.lobbyScreenController.helpButton.interactable = true;
			this.lobbyScreenController.leagueKingsButton.interactable = true;
			this.lobbyScreenController.leaguesButton.interactable = true;
			this.lobbyScreenController.chestMashineLobbyWidget.isInteractable = false;
			this.lobbyScreenController.GetWidget<ZUiOfferLobbyWidget>().isVisible = false;
			this.lobbyHudFrameController.gemsWidget.isInteractable = true;
			this.missionsPopupController.isInteractable = true;
			this.pveMapScreenController.raidButton.isInteractable = true;
			this.pveMapScreenController.backButton.interactable = true;
			Array.ForEach<ZUiPveLevelWidget>(this.pveMapScreenController.GetLevelWidgets().ToArray<ZUiPveLevelWidget>(),
			                                 delegate(ZUiPveLevelWidget x) {
				                                 // Only levels with 0 to 2 stars stay clickable:
				                                 // starsCount 2 gives true, while 3 or a negative
				                                 // count gives false.
				                                 if (x.starsCount >= 0 && x.starsCount < 3) {
					                                 x.isInteractable = true;
					                                 return;
				                                 }

				                                 x.isInteractable = false;
			                                 });
		}

		/// <summary>
		/// Ensures the lobby is shown, then blocks until a "tutorial3" chest is placed and its
		/// receive animation ends; returns at once if such a chest already occupies a slot.
		/// </summary>
		private IEnumerator CoWaitCompleteMission() {
			if (!ZNewGlob<ZUiManager>.instance.IsScreenShown("lobby_screen")) {
				ZNewGlob<ZUiManager>.instance.ShowScreen("lobby_screen");
				// One frame is yielded so the freshly shown screen can come up before the popups
				// are hidden.
				yield return null;
			}

			ZNewGlob<ZUiManager>.instance.TryHidePopup(ZUiPopupKey.loadingPopup);
			ZNewGlob<ZUiManager>.instance.TryHidePopup(ZUiPopupKey.splashPopup);
			// FindIndex returns -1 when no non-null, non-empty slot holds a "tutorial3" chest, and
			// only then does the wait run. A slot that already holds one skips everything below.
			if (ZNewGlob<ZChestManager>.instance.profileData.slots.ToList<ZProfileDataChestSlot>()
			                            .FindIndex(delegate(ZProfileDataChestSlot x) {
				                                       return x != null
					                                              && x.state !=
					                                              ZProfileDataChestSlot.
					                                                  State.Empty
					                                              && x.chestType ==
					                                              "tutorial3";
			                                       }) < 0) {
				// While waiting, re-applies DisableWidgets whenever the lobby is about to show, so
				// returning from another screen restores the same widget states.
				this.lobbyScreenController.eventWillShow +=
						new ZUiBaseWidget.widgetEventHandler(this.OnLobbyScreenWillShow);
				ZJobWaitEvent<ZProfileEventChestPutToSlot> jobWaitChestEvent;
				// Each pass schedules a fresh wait job for the next chest-put event and keeps it
				// in _executingJobs only while it runs. A chest of any other type makes the loop
				// wait again; for example, a "tutorial2" put repeats the pass.
				do {
					jobWaitChestEvent = new ZJobWaitEvent<ZProfileEventChestPutToSlot>
							(ZEventBus.GetBus("appLogic"));
					this._executingJobs.Add(jobWaitChestEvent);
					yield return this.ScheduleAndWaitJob(jobWaitChestEvent);
					this._executingJobs.Remove(jobWaitChestEvent);
				} while (jobWaitChestEvent.ans.message.chestType != "tutorial3");

				this.lobbyScreenController.eventWillShow -=
						new ZUiBaseWidget.widgetEventHandler(this.OnLobbyScreenWillShow);
				// Once the chest is placed, the lobby is fully locked, including the chest
				// machine, while its receive animation plays.
				foreach (ZUiInteractableWidget zuiInteractableWidget in
						this.lobbyScreenController.GetWidgets()) {
					zuiInteractableWidget.isInteractable = false;
				}

				this.lobbyScreenController.raidButton.interactable = false;
				this.lobbyScreenController.helpButton.interactable = false;
				this.lobbyScreenController.leagueKingsButton.interactable = false;
				this.lobbyScreenController.leaguesButton.interactable = false;
				this.lobbyScreenController.chestMashineLobbyWidget.isInteractable = false;
				this.lobbyScreenController.GetWidget<ZUiOfferLobbyWidget>().isVisible = false;
				this.lobbyHudFrameController.gemsWidget.isInteractable = false;
				// The handler is attached and the flag cleared before waiting, and the handler is
				// detached after, so only an animation finishing during this wait ends it.
				this.lobbyScreenController.chestMashineLobbyWidget.chestReciveAnimationFinishHandler +=
						new Action(this.OnChestGenerated);
				this._chestGenerated = false;
				// WaitWhile re-checks the flag every frame until OnChestGenerated sets it.
				yield return new WaitWhile(() => !this._chestGenerated);
				this.lobbyScreenController.chestMashineLobbyWidget.chestReciveAnimationFinishHandler -=
						new Action(this.OnChestGenerated);
			}

			yield break;
		}

		private void OnChestGenerated() {
			this._chestGenerated = true;
		}

		private void OnLobbyScreenWillShow(ZUiBaseWidget sender, object context) {
			this.DisableWidgets();
		}

		private bool _chestGenerated;

		/// <summary>
		/// Event-showing job used by step 10's first strategy; its constructor fills the base
		/// _sequence with coroutine factories, ending with the missions help tooltip.
		/// </summary>
		private class JobShowEvents : ZJobShowEvents {

			public ZUiLobbyScreenController lobbyScreenController {
				get {
					return ZUiWidgetsUtility.GetScreenController<ZUiLobbyScreenController>(
							"lobby_screen");
				}
			}

			public ZUiMissionLobbyWidget missionsLobbyWidget {
				get { return this.lobbyScreenController.GetWidget<ZUiMissionLobbyWidget>(); }
			}

			public JobShowEvents() {
				base._sequence =
						new List<Func<IEnumerator>>
						{
								new Func<IEnumerator>(this.CoPlayLobbySfx),
								new Func<IEnumerator>(this.CoShowLevelEvents),
								new Func<IEnumerator>(this.CoShowUpgradesEvents),
								new Func<IEnumerator>(this.CoShowRitualEvents),
								new Func<IEnumerator>(this.CoShowHelpTooltip)
						};
			}

			/// <summary>
			/// DoFetch and DoForceFetch share the same cleanup: the click subscription, tooltip and
			/// arrow from CoShowHelpTooltip are removed even if the job ends mid-wait.
			/// </summary>
			protected override void DoFetch(ZAnsSimple ans) {
				ZObjectExtEvent.TryUnsubscribeEvent(this, "interactable_object_click_event",
				                                    new ZEventEntry.EventDelegate(this.OnInteractableObjectClicked));
				ZNewGlob<ZUiManager>.instance.TryHidePopup(ZUiPopupKey.tutorialTooltipPopup);
				ZNewGlob<ZUiTutorialArrow>.instance.TryHide();
				base.DoFetch(ans);
			}

			protected override void DoForceFetch(ZAnsSimple ans, ref ZIJob restoringJob) {
				ZObjectExtEvent.TryUnsubscribeEvent(this, "interactable_object_click_event",
				                                    new ZEventEntry.EventDelegate(this.OnInteractableObjectClicked));
				ZNewGlob<ZUiManager>.instance.TryHidePopup(ZUiPopupKey.tutorialTooltipPopup);
				ZNewGlob<ZUiTutorialArrow>.instance.TryHide();
				base.DoForceFetch(ans, ref restoringJob);
			}

			/// <summary>
			/// Uses the same slot check as CoWaitCompleteMission, so the missions tooltip appears
			/// only while no "tutorial3" chest is placed.
			/// </summary>
			private IEnumerator CoShowHelpTooltip() {
				if (ZNewGlob<ZChestManager>.instance.profileData.slots.ToList<ZProfileDataChestSlot
						                >().FindIndex(delegate(ZProfileDataChestSlot x) {
					                              return x != null
						                                     && x.state !=
						                                     ZProfileDataChestSlot.
						                                         State.Empty
						                                     && x.chestType == "tutorial3";
				                              }) < 0) {
					ZNewGlob<ZUiManager>.instance.ShowPopup(ZUiPopupKey.tutorialTooltipPopup,
					                                        "tooltip_complete_missions");
					// The arrow targets the missions lobby widget's RectTransform with a 120
					// offset.
					ZNewGlob<ZUiTutorialArrow>.instance.Show(this.missionsLobbyWidget.
					                                            GetComponent<RectTransform>(),
															 120f);
					// Any interactable_object_click_event received by this job sets _clicked,
					// which ends the wait below.
					ZObjectExtEvent.SubscribeEvent(this, "interactable_object_click_event",
					                               new ZEventEntry.EventDelegate(this.OnInteractableObjectClicked));
					this._clicked = false;
					yield return new WaitWhile(() => !this._clicked);
					ZObjectExtEvent.TryUnsubscribeEvent(this, "interactable_object_click_event",
					                                    new ZEventEntry.EventDelegate(this.OnInteractableObjectClicked));
					ZNewGlob<ZUiManager>.instance.TryHidePopup(ZUiPopupKey.tutorialTooltipPopup);
					ZNewGlob<ZUiTutorialArrow>.instance.TryHide();
				}

				yield break;
			}

			private void OnInteractableObjectClicked(ZEventContext eventContext) {
				this._clicked = true;
			}

			private bool _clicked;
		}
	}

	/// <summary>
	/// Second step: the lobby stays locked except the chest machine, and the player is walked
	/// through unlocking the "tutorial3" chest.
	/// </summary>
	[ZAttTutorialStep(index = 11)]
	public class ZJobTutorialStep14_1 : ZJobBaseTutorialStep {

		/// <summary>
		/// The two coroutines run strictly in order; CoOpenChest assumes the lobby screen is
		/// already up.
		/// </summary>
		protected override IEnumerator CoExecute() {
			this.DisableWidgets();
			yield return this.CoShowChestDialog();
			yield return this.CoOpenChest();
			yield break;
		}

		public ZUiLobbyScreenController lobbyScreenController {
			get { return this.GetScreenController<ZUiLobbyScreenController>("lobby_screen"); }
		}

		public ZUiChestActionPopupController chestActionPopupController {
			get {
				return this.GetPopupController<ZUiChestActionPopupController>(
						ZUiPopupKey.chestActionPopup);
			}
		}

		public ZUiLobbyHudFrameController lobbyHudFrameController {
			get { return this.GetFrameController<ZUiLobbyHudFrameController>(ZUiFrameKey.lobbyHudFrame); }
		}

		/// <summary>
		/// Locks the lobby widgets, buttons and gems widget and hides the offer widget, but leaves
		/// the chest machine alone so CoOpenChest can enable it.
		/// </summary>
		private void DisableWidgets() {
			foreach (ZUiInteractableWidget zuiInteractableWidget in
					this.lobbyScreenController.GetWidgets()) {
				zuiInteractableWidget.isInteractable = false;
			}

			this.lobbyScreenController.raidButton.interactable = false;
			this.lobbyScreenController.helpButton.interactable = false;
			this.lobbyScreenController.leagueKingsButton.interactable = false;
			this.lobbyScreenController.leaguesButton.interactable = false;
			this.lobbyScreenController.GetWidget<ZUiOfferLobbyWidget>().isVisible = false;
			this.lobbyHudFrameController.gemsWidget.isInteractable = false;
		}

		/// <summary>
		/// Only makes sure the lobby screen is shown, yielding one frame if it had to be opened,
		/// and hides the loading and splash popups.
		/// </summary>
		private IEnumerator CoShowChestDialog() {
			if (!ZNewGlob<ZUiManager>.instance.IsScreenShown("lobby_screen")) {
				ZNewGlob<ZUiManager>.instance.ShowScreen("lobby_screen");
				yield return null;
			}

			ZNewGlob<ZUiManager>.instance.TryHidePopup(ZUiPopupKey.loadingPopup);
			ZNewGlob<ZUiManager>.instance.TryHidePopup(ZUiPopupKey.splashPopup);
			yield break;
		}

		private IEnumerator CoOpenChest() {
			ZNewGlob<ZUiManager>.instance.ShowPopup(ZUiPopupKey.tutorialTooltipPopup,
			                                        "tooltip_18");
			ZUiChestMachineLobbyWidget chestMachineLobbyWidget = this.lobbyScreenController
			                                                         .chestMashineLobbyWidget;
			chestMachineLobbyWidget.isInteractable = true;
			ZUiChestSlotWidget zuiChestSlotWidget =
					chestMachineLobbyWidget.GetSlotWidgets().FirstOrDefault(x => x.chestType ==
					                                                             "tutorial3");
			// When no slot widget shows a "tutorial3" chest, the arrow and the wait for the chest
			// action popup are skipped and the code goes straight to the unlock-started wait.
			if (zuiChestSlotWidget != null) {
				zuiChestSlotWidget.isInteractable = true;
				ZNewGlob<ZUiTutorialArrow>.instance.Show(zuiChestSlotWidget
				                                             .GetComponent<RectTransform>(),
				                                         -20f);
				// Polls each frame until tapping the slot opens the chest action popup; the arrow
				// then moves to the start-unlock button, which is made clickable.
				yield return new WaitWhile(
						() => !ZNewGlob<ZUiManager>.instance.IsPopupShown(
								ZUiPopupKey.chestActionPopup));
				ZNewGlob<ZUiTutorialArrow>.instance.TryHide();
				ZNewGlob<ZUiTutorialArrow>.instance.Show(this.chestActionPopupController
				                                             .startUnlockButton
				                                             .GetComponent<RectTransform>(),
				                                         40f);
				this.chestActionPopupController.startUnlockButton.interactable = true;
			}

			// The close button is held off from here until unlocking completes, so the popup
			// cannot be dismissed partway through.
			this.chestActionPopupController.closeButton.interactable = false;
			// The job stays in _executingJobs only while waiting for the unlock-started event.
			ZJobWaitEvent<ZProfileEventChestUnlockingStarted> jobWaitEvent =
					new ZJobWaitEvent<ZProfileEventChestUnlockingStarted>(ZEventBus.GetBus("appLogic"));
			this._executingJobs.Add(jobWaitEvent);
			yield return this.ScheduleAndWaitJob(jobWaitEvent);
			this._executingJobs.Remove(jobWaitEvent);
			ZNewGlob<ZUiTutorialArrow>.instance.TryHide();
			ZNewGlob<ZUiManager>.instance.TryHidePopup(ZUiPopupKey.tutorialTooltipPopup);
			// After unlocking starts, the first tooltip is replaced by a second one pointing at
			// the complete-unlock button.
			ZNewGlob<ZUiManager>.instance.ShowPopup(ZUiPopupKey.tutorialTooltipPopup,
			                                        "tooltip_19");
			ZNewGlob<ZUiTutorialArrow>.instance.Show(this.chestActionPopupController.
			                                             completeUnlockButton.
			                                             GetComponent<RectTransform>(),
													 -40f);
			this.chestActionPopupController.completeUnlockButton.interactable = true;
			ZJobWaitEvent<ZProfileEventChestUnlockingCompleted> jobWaitEvent2 =
					new ZJobWaitEvent<ZProfileEventChestUnlockingCompleted>(
							ZEventBus.GetBus("appLogic"));
			this._executingJobs.Add(jobWaitEvent2);
			yield return this.ScheduleAndWaitJob(jobWaitEvent2);
			this._executingJobs.Remove(jobWaitEvent2);
			ZNewGlob<ZUiTutorialArrow>.instance.TryHide();
			ZNewGlob<ZUiManager>.instance.TryHidePopup(ZUiPopupKey.tutorialTooltipPopup);
			// With the unlock complete, closing is allowed again.
			this.chestActionPopupController.closeButton.interactable = true;
			// Waits first for the reward popup to appear and then for it to close, so the step
			// ends only after the player dismisses the rewards.
			yield return new WaitWhile(
					() => !ZNewGlob<ZUiManager>.instance.IsPopupShown(
							ZUiPopupKey.chestRewardPopup));
			yield return new WaitWhile(
					() => ZNewGlob<ZUiManager>.instance.IsPopupShown(
							ZUiPopupKey.chestRewardPopup));
			yield break;
		}
	}
}
