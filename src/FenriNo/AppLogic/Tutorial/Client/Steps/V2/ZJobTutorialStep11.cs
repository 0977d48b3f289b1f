/*
 * Runs one tutorial step as a coroutine chain. First it sets which lobby, map and chest widgets
 * are usable, then waits for a successful PvE spin that grants orbs. Next it guides two orb drags
 * onto the ritual screen's totem slots, prompts starting the ritual and leaving the screen, and
 * finally plays the lobby steal sequence before handing off to a dungeon-attack job. Each dialog
 * and event wait is added to _executingJobs while it runs and removed afterwards.
 * _ritualScreenIsReady is the state shared between the "ritual_screen_is_ready" handler and
 * CoPutOrbs.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using FenriNo.AppLogic.Chest.Client;
using FenriNo.AppLogic.Chest.Client.Ui;
using FenriNo.AppLogic.Dungeon.Client.Ui;
using FenriNo.AppLogic.Mission.Client;
using FenriNo.AppLogic.Mission.Client.Ui;
using FenriNo.AppLogic.Offer.Client.Ui;
using FenriNo.AppLogic.Pve.Client;
using FenriNo.AppLogic.Pve.Client.Ui;
using FenriNo.AppLogic.Ritual.Client;
using FenriNo.AppLogic.Ritual.Client.Ui;
using FenriNo.AppLogic.Ritual.Common.Profile;
using FenriNo.AppLogic.Ritual.Common.Reward;
using FenriNo.Common.Jobs;
using FenriNo.Common.Messaging;
using FenriNo.Gameplay.Common.Events;
using FenriNo.Menu.Frames;
using FenriNo.Menu.Jobs;
using FenriNo.Menu.Popups.Tutorial;
using FenriNo.Menu.Screens;
using FenriNo.Menu.Widgets;
using FenriNo.Menu.Widgets.Lobby;
using FenriNo.Settings.Gameplay;
using JalriNor;
using JalriNor.Global;
using JalriNor.Skeleton;

namespace FenriNo.AppLogic.Tutorial.Client.Steps.V2 {
	[ZAttTutorialStep(index = 11)]
	public class ZJobTutorialStep11 : ZJobBaseTutorialStep {
		/// <summary>
		/// Each of these properties looks its controller up by key on every access rather than
		/// caching it, so they reflect whatever the UI manager holds at that moment.
		/// </summary>
		public ZUiLobbyScreenController lobbyScreenController
		{
			get { return GetScreenController<ZUiLobbyScreenController>("lobby_screen"); }
		}
		public ZUiPveMapScreenController pveMapScreenController
		{
			get { return GetScreenController<ZUiPveMapScreenController>("pve_screen"); }
		}
		public ZUiMissionsPopupController missionsPopupController
		{
			get { return GetPopupController<ZUiMissionsPopupController>("missions_popup"); }
		}
		public ZUiRitualScreenController ritualScreenController
		{
			get { return GetScreenController<ZUiRitualScreenController>("ritual_screen"); }
		}
		public ZUiLobbyHudFrameController lobbyHudFrameController
		{
			get { return GetFrameController<ZUiLobbyHudFrameController>(ZUiFrameKey.lobbyHudFrame); }
		}

		/// <summary>
		/// Cleared just before the ready subscription is made and set only by
		/// OnRitualScreenIsReady; CoPutOrbs polls it every frame until it turns true.
		/// </summary>
		private bool _ritualScreenIsReady;

		/// <summary>
		/// The stages run strictly in order, each finishing before the next starts; CoPutOrbs
		/// depends on the subscription that CoWaitCompletePveBossLevel makes at its end.
		/// </summary>
		protected override IEnumerator CoExecute()
		{
			DisableWidgets();
			yield return CoWaitCompletePveBossLevel();
			yield return CoPutOrbs();
			yield return CoStartMerging();
			yield return CoShowSteal();
		}

		/// <summary>
		/// Drops the ready handler before the base restore runs so it does not stay attached to the
		/// event; the Try variant is used because the subscription exists only between the end of
		/// the PvE wait and the ready flag being seen.
		/// </summary>
		protected override void DoForceFetch(ZAnsSimple ans, ref ZIJob restoringJob)
		{
			ZObjectExtEvent.TryUnsubscribeEvent(this, "ritual_screen_is_ready", OnRitualScreenIsReady);
			base.DoForceFetch(ans, ref restoringJob);
		}

		/// <summary>
		/// Starts by showing and enabling every lobby widget, then narrows the set: the orbs
		/// generator is locked and the offer and defence widgets are hidden. The chest machine ends
		/// up interactable because the assignment near the end overrides the earlier false.
		/// </summary>
		private void DisableWidgets()
		{
			foreach (var widget in lobbyScreenController.GetWidgets())
			{
				widget.isVisible = true;
				widget.isInteractable = true;
			}

			lobbyScreenController.raidButton.interactable = true;
			lobbyScreenController.helpButton.interactable = true;
			lobbyScreenController.leagueKingsButton.interactable = true;
			lobbyScreenController.leaguesButton.interactable = true;

			lobbyScreenController.chestMashineLobbyWidget.isInteractable = false;
			lobbyScreenController.GetWidget<ZUiOrbsGeneratorLobbyWidget>().isInteractable = false;
			lobbyScreenController.GetWidget<ZUiOfferLobbyWidget>().isVisible = false;
			lobbyScreenController.GetWidget<ZUiDefenceLobbyWidget>().isVisible = false;

			lobbyHudFrameController.gemsWidget.isInteractable = true;

			missionsPopupController.isInteractable = true;

			pveMapScreenController.raidButton.isInteractable = true;
			pveMapScreenController.backButton.interactable = true;
			Array.ForEach(pveMapScreenController.GetLevelWidgets().ToArray(), x =>
			{
				// Only levels with 0, 1 or 2 stars stay playable; a level with 3 stars, or a
				// negative count, is locked.
				if (x.starsCount >= 0 && x.starsCount < 3)
				{
					x.isInteractable = true;
					return;
				}

				x.isInteractable = false;
			});

			var chestMashineLobbyWidget = lobbyScreenController.chestMashineLobbyWidget;
			chestMashineLobbyWidget.isInteractable = true;
			Array.ForEach(chestMashineLobbyWidget.GetSlotWidgets().ToArray(), slot => slot.isInteractable = true);
		}

		private IEnumerator CoWaitCompletePveBossLevel()
		{
			// One frame is yielded after showing the lobby so it is in place before the loading
			// and splash popups are hidden.
			if (!ZUiManager.instance.IsScreenShown("lobby_screen"))
			{
				ZUiManager.instance.ShowScreen("lobby_screen");
				yield return null;
			}

			ZUiManager.instance.TryHidePopup(ZUiPopupKey.loadingPopup);
			ZUiManager.instance.TryHidePopup(ZUiPopupKey.splashPopup);

			// Each pass waits for one spin event. It leaves only for a successful PvE spin whose
			// rewards include an orb reward with value above zero. A successful PvE spin with an
			// orb reward of 0, or with no orb reward at all, just waits for the next spin.
			while (true)
			{
				var wait = new ZJobWaitEvent<ZGpEventSpinDone>(ZEventBus.GetBus("gameplay"));
				_executingJobs.Add(wait);
				yield return ScheduleAndWaitJob(wait);
				_executingJobs.Remove(wait);

				if (wait.ans.message.gameplayModeType != ZGameplayModeType.Pve || !wait.ans.message.isSuccessful)
				{
					continue;
				}

				var reward = wait.ans.message.rewards.Find(x => x is ZRewardOrbSettings) as ZRewardOrbSettings;

				if (reward == null)
				{
					continue;
				}

				if (reward.value <= 0)
				{
					continue;
				}

				break;
			}

			// The flag is reset and the handler subscribed before waiting for the result screen to
			// close, so a ready event raised while that screen is still shown is still recorded.
			_ritualScreenIsReady = false;
			ZObjectExtEvent.SubscribeEvent(this, "ritual_screen_is_ready", OnRitualScreenIsReady);
			yield return new WaitWhile(() => ZUiManager.instance.IsScreenShown("result_screen"));
		}

		private void OnRitualScreenIsReady(ZEventContext eventContext)
		{
			_ritualScreenIsReady = true;
		}

		private IEnumerator CoPutOrbs()
		{
			// The handler is removed as soon as the flag is seen, so later ready events no longer
			// touch it.
			yield return new WaitWhile(() => !_ritualScreenIsReady);
			ZObjectExtEvent.TryUnsubscribeEvent(this, "ritual_screen_is_ready", OnRitualScreenIsReady);

			yield return CoPutFirstOrb();
			yield return CoPutSecondOrb();
		}

		private IEnumerator CoPutFirstOrb()
		{
			var jobShowTutorialDialog = new ZJobShowDialog("tutorial_v2_dialog_19");
			_executingJobs.Add(jobShowTutorialDialog);
			yield return ScheduleAndWaitJob(jobShowTutorialDialog);
			_executingJobs.Remove(jobShowTutorialDialog);

			ZUiManager.instance.ShowPopup(ZUiPopupKey.tutorialTooltipPopup, "tooltip_3");

			// Uses the first inventory slot holding an orb as the swipe source and slot 0 as the
			// hinted target.
			var orbSlotIdWithOrb = ZRitualManager.instance.inventorySlotIds.Find(x => ZRitualManager.instance.GetSlot(x).orbValue > 0);
			var fromSlotWidget = ritualScreenController.GetSlotWidget(orbSlotIdWithOrb);
			var toSlotWidget = ritualScreenController.GetSlotWidget(0);

			fromSlotWidget.isInteractable = true;
			toSlotWidget.isInteractable = true;

			ZUiSwipeTooltip.instance.Show(fromSlotWidget.GetComponent<RectTransform>().position, toSlotWidget.GetComponent<RectTransform>().position, 2f);

			var totemSlots = ZRitualManager.instance.totemSlotIds;
			var orbWasSet = false;

			while (!orbWasSet)
			{
				var wait = new ZJobWaitEvent<ZProfileEventOrbsSwapped>(ZEventBus.GetBus("appLogic"));
				_executingJobs.Add(wait);
				yield return ScheduleAndWaitJob(wait);
				_executingJobs.Remove(wait);

				// A drop onto any totem slot completes this stage, not only the hinted slot 0;
				// swaps into other slots just restart the wait.
				if(totemSlots.Contains(wait.ans.message.toSlotIndex))
				{
					orbWasSet = true;
				}
			}

			ZUiSwipeTooltip.instance.Hide();
			ZUiManager.instance.TryHidePopup(ZUiPopupKey.tutorialTooltipPopup);
			// Locks the first inventory slot's widget and slot 0's widget again after the drop.
			ritualScreenController.GetSlotWidget(ZRitualManager.instance.inventorySlotIds[0]).isInteractable = false;
			toSlotWidget.isInteractable = false;
		}

		private IEnumerator CoPutSecondOrb()
		{
			// The start button is enabled here already, before the second orb is placed.
			ritualScreenController.startButton.interactable = true;

			var orbSlotIdWithOrb = ZRitualManager.instance.inventorySlotIds.Find(x => ZRitualManager.instance.GetSlot(x).orbValue > 0);
			var fromSlotWidget = ritualScreenController.GetSlotWidget(orbSlotIdWithOrb);
			// Targets the first totem slot that is still empty (orbValue at or below zero), so the
			// second orb cannot be aimed at the slot filled in the previous stage.
			var toSlotId = ZRitualManager.instance.totemSlotIds.Find(x => ZRitualManager.instance.GetSlot(x).orbValue <= 0);
			var toSlotWidget = ritualScreenController.GetSlotWidget(toSlotId);

			fromSlotWidget.isInteractable = true;
			toSlotWidget.isInteractable = true;

			ZUiManager.instance.ShowPopup(ZUiPopupKey.tutorialTooltipPopup, "tooltip_7");
			ZUiSwipeTooltip.instance.Show(fromSlotWidget.GetComponent<RectTransform>().position, toSlotWidget.GetComponent<RectTransform>().position, 2f);

			var orbWasSet = false;

			while (!orbWasSet)
			{
				var wait = new ZJobWaitEvent<ZProfileEventOrbsSwapped>(ZEventBus.GetBus("appLogic"));
				_executingJobs.Add(wait);
				yield return ScheduleAndWaitJob(wait);
				_executingJobs.Remove(wait);

				// Unlike the first stage, only a swap into the chosen empty slot ends the loop.
				if (toSlotWidget.slotId == wait.ans.message.toSlotIndex)
				{
					orbWasSet = true;
				}
			}

			ZUiSwipeTooltip.instance.Hide();
			ZUiManager.instance.TryHidePopup(ZUiPopupKey.tutorialTooltipPopup);

			// With both orbs placed, every inventory and totem slot is locked so the player can
			// only press start.
			foreach (var slotId in ZRitualManager.instance.inventorySlotIds)
			{
				ritualScreenController.GetSlotWidget(slotId).isInteractable = false;
			}

			foreach (var slotId in ZRitualManager.instance.totemSlotIds)
			{
				ritualScreenController.GetSlotWidget(slotId).isInteractable = false;
			}
		}

		private IEnumerator CoStartMerging()
		{
			// The half-second pause before the next dialog separates it from the final swap.
			yield return new WaitForSeconds(0.5f);
			var jobShowTutorialDialog = new ZJobShowDialog("tutorial_v2_dialog_20");
			_executingJobs.Add(jobShowTutorialDialog);
			yield return ScheduleAndWaitJob(jobShowTutorialDialog);
			_executingJobs.Remove(jobShowTutorialDialog);

			ZUiManager.instance.ShowPopup(ZUiPopupKey.tutorialTooltipPopup, "tooltip_8");
			ZUiTutorialArrow.instance.Show(ritualScreenController.startButton.GetComponent<RectTransform>(), 30f);

			// Completes when the profile reports that the ritual melting has started, which is
			// expected from the start button the arrow points at.
			var jobWaitStartRitual = new ZJobWaitEvent<ZProfileEventRitualMeltingStarted>(ZEventBus.GetBus("appLogic"));
			_executingJobs.Add(jobWaitStartRitual);
			yield return ScheduleAndWaitJob(jobWaitStartRitual);
			_executingJobs.Remove(jobWaitStartRitual);

			ZUiManager.instance.TryHidePopup(ZUiPopupKey.tutorialTooltipPopup);
			ZUiTutorialArrow.instance.TryHide();
			// The complete button and all slots stay locked through the following dialog and until
			// the player leaves the screen.
			ritualScreenController.completeButton.interactable = false;

			foreach (var slotId in ZRitualManager.instance.inventorySlotIds)
			{
				ritualScreenController.GetSlotWidget(slotId).isInteractable = false;
			}

			foreach (var slotId in ZRitualManager.instance.totemSlotIds)
			{
				ritualScreenController.GetSlotWidget(slotId).isInteractable = false;
			}

			jobShowTutorialDialog = new ZJobShowDialog("tutorial_v2_dialog_21");
			_executingJobs.Add(jobShowTutorialDialog);
			yield return ScheduleAndWaitJob(jobShowTutorialDialog);
			_executingJobs.Remove(jobShowTutorialDialog);

			ritualScreenController.backButton.interactable = true;
			// The negative angle turns the arrow the other way from the one on the start button.
			ZUiTutorialArrow.instance.Show(ritualScreenController.backButton.GetComponent<RectTransform>(), -30f);
			// Polls each frame until the ritual screen is no longer shown, meaning the player has
			// left it.
			yield return new WaitWhile(() => ZUiManager.instance.IsScreenShown("ritual_screen"));

			// Once the screen is left, the back, leagues, start and complete buttons and every
			// slot are enabled again, so the ritual screen is fully usable on the next visit.
			ZUiTutorialArrow.instance.TryHide();
			ritualScreenController.backButton.interactable = true;
			ritualScreenController.leaguesButton.interactable = true;
			ritualScreenController.startButton.interactable = true;
			ritualScreenController.completeButton.interactable = true;

			foreach (var slotId in ZRitualManager.instance.inventorySlotIds)
			{
				ritualScreenController.GetSlotWidget(slotId).isInteractable = true;
			}

			foreach (var slotId in ZRitualManager.instance.totemSlotIds)
			{
				ritualScreenController.GetSlotWidget(slotId).isInteractable = true;
			}
		}

		private IEnumerator CoShowSteal()
		{
			// After a half-second pause, the opponent's appearance and the orb steal play one
			// after the other as lobby coroutines.
			yield return new WaitForSeconds(0.5f);

			yield return lobbyScreenController.AppearOpponent();
			yield return lobbyScreenController.StealOrb();

            // This final job is awaited directly and is not added to _executingJobs.
            ZJobTutorialAttackDungeon jobTutorialAttackDungeon = new ZJobTutorialAttackDungeon(2);
            yield return ScheduleAndWaitJob(jobTutorialAttackDungeon);
        }
	}
}
