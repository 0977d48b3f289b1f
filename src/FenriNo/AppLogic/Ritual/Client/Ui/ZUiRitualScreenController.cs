/*
 * Drives the ritual screen, mirroring the state held by ZRitualManager. The screen binds the
 * inventory and totem slot widgets, switches the start, complete, continue and cannot-start panels
 * by ritual state, and plays orb animations. DoInit builds a timer progress provider and a
 * type-keyed table of profile-event handlers. DoWillShow subscribes to the manager and to orb drag
 * events, binds the slots, refreshes the view and queues playback of pending events. Live events
 * are routed through OnEventHandled, while events stored in the manager's eventHolder are replayed
 * by ApplyEvents between an interaction-disabling step and an interaction-restoring step.
 * DoWillHide unsubscribes and stops sounds, and DoDidHide resets the widgets and clears the stored
 * events.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using FenriNo.AppLogic.Consumables.Client;
using FenriNo.AppLogic.Leaderboard.Client;
using FenriNo.AppLogic.League.Client;
using FenriNo.AppLogic.Ritual.Common.Profile;
using FenriNo.AppLogic.Time.Client;
using FenriNo.AppLogic.Time.Common.Profile;
using FenriNo.Common.Managers;
using FenriNo.Menu.Common;
using FenriNo.Menu.Effects;
using FenriNo.Menu.Jobs;
using FenriNo.Menu.Utils;
using FenriNo.Menu.Widgets;
using FenriNo.Skeleton.Messages;
using JalriNor;
using JalriNor.Global;
using JalriNor.Localization;
using JalriNor.Logic.Actions;
using JalriNor.Skeleton;

namespace FenriNo.AppLogic.Ritual.Client.Ui {
	public class ZUiRitualScreenController : ZUiBaseWidget {
		#region Serialize fields

		[SerializeField]
		private ZButton _backButton;

		[SerializeField]
		private ZButton _leaguesButton;

		[SerializeField]
		private ZUiTimerWidget _timerWidget;

		[SerializeField]
		private List<ZUiOrbSlotWidget> _inventorySlots;

		/// <summary>
		/// Entries 0 and 1 are used directly as the left and right totem in CoRitualCompleted and
		/// DoDidHide, so at least two widgets are required.
		/// </summary>
		[SerializeField]
		private List<ZUiOrbSlotWidget> _totemSlots;

		/// <summary>
		/// Shows the value of an orb destroyed with slot id -1, which belongs to no slot, while the
		/// destroy action plays.
		/// </summary>
		[SerializeField]
		private ZUiOrbWidget _orbWidgetUnwanted;

		/// <summary>
		/// Shows the merge result value while the merge action plays.
		/// </summary>
		[SerializeField]
		private ZUiOrbWidget _orbWidgetMerged;

		[Header("Button")]
		[Space(2)]

		[SerializeField]
		private ZButton _startButton;

		[SerializeField]
		private GameObject _startUpgradeWidget;
		
		[SerializeField]
		private Text _startTimeText;

		[SerializeField]
		private ZButton _completeButton;

		[SerializeField]
		private ZUiProgressBarWidget _progressBarWidget;

		[SerializeField]
		private GameObject _completeUpgradeWidget;

		[SerializeField]
		private Text _completeTimeText;

		[SerializeField]
		private Text _completeGemsText;

		[SerializeField]
		private GameObject _cannotStartUpgradeWidget;

		[SerializeField]
		private GameObject _continueUpgradeWidget;

		[SerializeField]
		private GameObject _goResultOrbWidget;

		[SerializeField]
		private ZButton _continueButton;

		[SerializeField]
		private ZUiProgressBarWidget _continueProgressBarWidget;

		[SerializeField]
		private Text _continueCompleteTimeText;

		[SerializeField]
		private Text _pausedText;

		[SerializeField]
		private Text _noAvalibleSlotsText;

		[SerializeField]
		private ParticleSystem _particleSystemFire;

		[Header("Actions")]
		[Space(2)]

		[SerializeField]
		private ZEnumeratorQueue _enumeratorQueue;

		[SerializeField]
		private ZAspectAction _aspectAction;

		[SerializeField]
		private ZAction _orbMergeAction;

		[SerializeField]
		private ZAction _orbDestroyUnwanted;
		#endregion Serialize fields

		/// <summary>
		/// Snapshot of interactable flags keyed by button or slot widget object, written by
		/// CoDisableInteraction and read back by CoEnableInteraction. A widget missing from the
		/// snapshot would make the restore throw KeyNotFoundException, so the two steps must run in
		/// that order.
		/// </summary>
		private Dictionary<System.Object, bool> _interactionTables = new Dictionary<object, bool>();
		private ZAction _playedGlowEffectAction;
		private ZAction _playedFireEffectAction;
		private ZAction _playedAction;

		/// <summary>
		/// Event handler collection.
		/// </summary>
		Dictionary<Type, Action<FenriNo.AppLogic.Profile.Common.ZProfileEvent>> _eventHandlers;
		

#region properties
		public ZButton backButton { get => _backButton; }

		public ZButton leaguesButton { get => _leaguesButton; }

		public ZButton startButton { get => _startButton; }

		public ZButton completeButton { get => _completeButton; }

#endregion properties



#region Initialization
		/// <summary>
		/// Pre-init EO.
		/// </summary>
		protected override void DoInit() {
			if (_timerWidget != null) {
				// The provider lambda reads the manager each time it is evaluated rather than
				// capturing values, so every evaluation sees the current duration, remaining time
				// and progress.
				_timerWidget.Setup(() =>
					new ZUiTimerWidget.Progress {
						duration = ZRitualManager.instance.duration,
						leftTime = ZRitualManager.instance.timeToComplete,
						value = ZRitualManager.instance.meltingProgress,
					}, 0.25f);
				// OnTimerUpdate refreshes the gem cost, remaining time and both progress bars.
				_timerWidget.AddUpdateCallback(this.OnTimerUpdate);
			}

			// State changes, orb sets and swaps only rerun UpdateSettings, while a completed
			// ritual starts the merge animation with its result popup.
			_eventHandlers = new Dictionary<Type, Action<FenriNo.AppLogic.Profile.Common.ZProfileEvent>> {
			{
				typeof(ZProfileEventRitualStateChanged),
				(message) => {
					UpdateSettings(ZRitualManager.instance.state);
				}
			},
			{
				typeof(ZProfileEventRitualCompleted),
				(message) => StartCoroutine(CoRitualCompleted(message as ZProfileEventRitualCompleted, true))
			},
			{
				typeof(ZProfileEventOrbSet),
				(message) => { UpdateSettings(ZRitualManager.instance.state); }
			},
			{
				typeof(ZProfileEventOrbsSwapped),
				(message) => { UpdateSettings(ZRitualManager.instance.state); }
			},
		};

		}

		protected override void DoWillShow(object context) {
			ZBlurManager.instance.EnableBlur(ZUiManager.instance.GetFrame(ZUiFrameKey.lobbyBackgroundFrame));
			// Unsubscribed in DoWillHide, so live events reach this screen only while it is shown.
			ZRitualManager.instance.eventHandled += OnEventHandled;

			// Removing before adding keeps at most one subscription per handler, even if the
			// screen is shown again without having been hidden.
			ZUiOrbWidget.dragStarted -= OnDragOrbWidgetStarted;
			ZUiOrbWidget.dragEnded -= OnDragOrbWidgetEnded;
			ZUiOrbWidget.dragStarted += OnDragOrbWidgetStarted;
			ZUiOrbWidget.dragEnded += OnDragOrbWidgetEnded;
			Bind(true);
			// Binding and the view refresh reflect the final manager state, and ApplyEvents then
			// rebinds affected slots to their old values before queuing their animations.
			UpdateSettings(ZRitualManager.instance.state);
			ApplyEvents();
		}
		


		protected override void DoDidShow(object context) {
			// Queued playback from ApplyEvents is enabled only here, once the screen has finished
			// showing.
			_enumeratorQueue.Enable();
			this.SendEvent("ritual_screen_opened");
		}


		protected override void DoWillHide() {
			ZBlurManager.instance.DisableBlur(ZUiManager.instance.GetFrame(ZUiFrameKey.lobbyBackgroundFrame));

			ZRitualManager.instance.eventHandled -= OnEventHandled;
			ZUiOrbWidget.dragStarted -= OnDragOrbWidgetStarted;
			ZUiOrbWidget.dragEnded -= OnDragOrbWidgetEnded;
			
			_enumeratorQueue.Disable();



			// The looping process sounds are started by SetViewExecuting, so they are stopped only
			// when the screen closes in that state.
			if (ZRitualManager.instance.state == ZProfileDataRitual.State.Executing) {
				ZSfxManager.instance.Stop("ritual_process_screen");
				ZSfxManager.instance.Stop("ritual_process_fire");
			}

			if (_playedAction != null) {
				_playedAction.End();
			}
			
			_timerWidget.TryEnd();
		}


		/// <summary>
		/// Ends running actions and coroutines, then restores buttons, hidden overlays and slot
		/// states so the next show starts from the manager's data.
		/// </summary>
		protected override void DoDidHide() {
			base.DoDidHide();

			_aspectAction.EndAllActions();
			StopAllCoroutines();
			_backButton.interactable = true;
			_completeButton.interactable = true;

			_orbWidgetUnwanted.gameObject.SetActive(false);

			_noAvalibleSlotsText.gameObject.SetActive(false);

			_orbWidgetMerged.gameObject.SetActive(false);
			foreach (var totemSlot in _totemSlots) {
				totemSlot.ResetState();
			}

			Bind(true);
			// When the merge coroutine was cut off mid-action, its restore step never ran, so
			// non-empty totem orbs are reactivated and both totem slots made interactable again.
			if (_aspectAction.IsActionPlaying(_orbMergeAction.name)) {
				if (_totemSlots[0].orbValue > 0) {
					_totemSlots[0].orbWidget.gameObject.SetActive(true);
				}

				if (_totemSlots[1].orbValue > 0) {
					_totemSlots[1].orbWidget.gameObject.SetActive(true);
				}

				_totemSlots[0].isInteractable = true;
				_totemSlots[1].isInteractable = true;
			}

			// Events not replayed yet are discarded and will not animate on the next show.
			ZRitualManager.instance.eventHolder.Clear();
		}
#endregion Initialization



#region Publics
		/// <summary>
		/// Searches totem slots first, then inventory slots, and returns null when neither list has
		/// the id. If an id appears in both lists, the totem widget wins.
		/// </summary>
		public ZUiOrbSlotWidget GetSlotWidget(int slotId)
		{
			var slotWidget = _totemSlots.Find(x => x.slotId == slotId);
			if (slotWidget == null) {
				slotWidget = _inventorySlots.Find(x => x.slotId == slotId);
			}
			return slotWidget;
		}
#endregion Publics



#region UI handlers
		public void OnBackButtonClicked() {
			StartCoroutine(CoCheckMeltingStarted());
		}

		/// <summary>
		/// Continue schedules the same melting-start job as this button.
		/// </summary>
		public void OnStartButtonClicked() {
			var jobBeginMelting = new ZJobRitualMeltingStart();
			jobBeginMelting.Schedule(null);
		}

		public void OnCompleteButtonClicked() {
			StartCoroutine(CoSpeedUpMeltingByGems());
		}


		public void OnContinueButtonClicked() {
			var jobBeginMelting = new ZJobRitualMeltingStart();
			jobBeginMelting.Schedule(null);
		}

		public void OnLegueButtonClicked()
		{
			ZUiManager.instance.ShowScreen("league_screen");
		}
#endregion


#region Handle events


#region Event routing
		/// <summary>
		/// Call corespondent handler on event.
		/// </summary>
		/// <param name="message">Message.</param>
		private void OnEventHandled(FenriNo.AppLogic.Profile.Common.ZProfileEvent message) {
			Action<FenriNo.AppLogic.Profile.Common.ZProfileEvent> handler = null;
			// Event types without an entry, or with a null handler, are ignored.
			if (_eventHandlers.TryGetValue(message.GetType(), out handler) && handler != null) {
				handler(message);
			}
		}
#endregion Event routing


		/// <summary>
		/// Queues the replay in this order: disable interaction, ritual completions without popup,
		/// orb destructions, orb sets, then restore interaction. Destroy and set events are removed
		/// as they are queued, and the final Clear drops everything else, including sum-changed
		/// events whose slot had no set event.
		/// </summary>
		private void ApplyEvents() {
			_enumeratorQueue.Add(CoDisableInteraction());
			var events = ZRitualManager.instance.eventHolder.Get<ZProfileEventRitualCompleted>();
			for (int i = 0; i < events.Count; i++) {
				var eventRitualCompleted = events[i];
				_enumeratorQueue.Add(CoRitualCompleted(eventRitualCompleted, false));
			}

			var orbDestoryEvents = ZRitualManager.instance.eventHolder.Get<ZProfileEventOrbDestroyed>();
			for (int i = 0; i < orbDestoryEvents.Count; i++) {
				var orbDestroyEvent = orbDestoryEvents[i];
				// Slot id -1 marks an orb destroyed outside any slot, which is animated on the
				// separate unwanted-orb widget.
				if (orbDestroyEvent.slotId == -1) {
					_enumeratorQueue.Add(CoDestroyUnwantedOrb(orbDestroyEvent.orbValue));
				}
				else {
					ZUiOrbSlotWidget slotWidget;
					slotWidget = _inventorySlots.Find(x => x.slotId == orbDestroyEvent.slotId);
					if (slotWidget == null) {
						slotWidget = _totemSlots.Find(x => x.slotId == orbDestroyEvent.slotId);
					}

					if (slotWidget != null) {
						// The slot is first rebound to the destroyed orb's value, so the destroy
						// animation starts from a visible orb.
						slotWidget.Bind(new ZProfileDataOrbSlot { id = slotWidget.slotId, orbValue = orbDestroyEvent.orbValue, locked = false }, true);
						_enumeratorQueue.Add(slotWidget.CoDestroyOrb(orbDestroyEvent.orbValue));
					}
				}
				
				ZRitualManager.instance.eventHolder.Remove(orbDestroyEvent);
			}


			var orbdSetEvents = ZRitualManager.instance.eventHolder.Get<ZProfileEventOrbSet>();
			for (int i = 0; i < orbdSetEvents.Count; i++) {
				var orbdSetEvent = orbdSetEvents[i];
				var slotWidget = _inventorySlots.Find(x => x.slotId == orbdSetEvent.slotId);
				if (slotWidget == null) {
					slotWidget = _totemSlots.Find(x => x.slotId == orbdSetEvent.slotId);
				}

				if (slotWidget != null) {
					// The slot is rebound to the old value, and CoSetOrb animates to the new value
					// with the total sum change for that slot. For example, sum events 10→15 and
					// 15→18 on the same slot give change = 5 + 3 = 8.
					slotWidget.Bind(new ZProfileDataOrbSlot { id = slotWidget.slotId, orbValue = orbdSetEvent.oldOrbValue, locked = false }, true);
					var sumEvents = ZRitualManager.instance.eventHolder.Get<ZProfileEventOrbsSumChanged>().Where(x=>x.slotId == slotWidget.slotId);
					var change = sumEvents.Sum(x => x.newValue - x.oldValue);
					_enumeratorQueue.Add(slotWidget.CoSetOrb(orbdSetEvent.oldOrbValue, orbdSetEvent.orbValue, change));

					 // ToArray materializes the deferred Where before any removal starts, after
					 // Sum has already evaluated it.
					 sumEvents.ToArray().ToList().ForEach(x=> ZRitualManager.instance.eventHolder.Remove(x));
				}
				ZRitualManager.instance.eventHolder.Remove(orbdSetEvent);	
			}
			ZRitualManager.instance.eventHolder.Clear();
			_enumeratorQueue.Add(CoEnableInteraction());
		}


		/// <summary>
		/// Runs as the first queued step, recording each control's current interactable flag before
		/// disabling it.
		/// </summary>
		private IEnumerator CoDisableInteraction() {
			_interactionTables[_backButton] = _backButton.interactable;
			_backButton.interactable = false;
			_interactionTables[_completeButton] = _completeButton.interactable;
			_completeButton.interactable = false;
			_interactionTables[_startButton] = _startButton.interactable;
			_startButton.interactable = false;
			_interactionTables[_leaguesButton] = _leaguesButton.interactable;
			_leaguesButton.interactable = false;

			Array.ForEach(_inventorySlots.ToArray(), slotWidget => {
				_interactionTables[slotWidget] = slotWidget.isInteractable;
				slotWidget.isInteractable = false;
			});

			Array.ForEach(_totemSlots.ToArray(), slotWidget => {
				_interactionTables[slotWidget] = slotWidget.isInteractable;
				slotWidget.isInteractable = false;
			});
			yield return null;
		}


		/// <summary>
		/// Restores the flags recorded by CoDisableInteraction, waits one frame, then signals that
		/// the screen is ready.
		/// </summary>
		private IEnumerator CoEnableInteraction() {
			_backButton.interactable = _interactionTables[_backButton];
			_completeButton.interactable = _interactionTables[_completeButton];
			_startButton.interactable = _interactionTables[_startButton];
			_leaguesButton.interactable = _interactionTables[_leaguesButton];

			Array.ForEach(_inventorySlots.ToArray(), slotWidget => { slotWidget.isInteractable = _interactionTables[slotWidget]; });

			Array.ForEach(_totemSlots.ToArray(), slotWidget => { slotWidget.isInteractable = _interactionTables[slotWidget]; });
			yield return null;
			this.SendEvent("ritual_screen_is_ready");
		}


		/// <summary>
		/// If the ritual can be started or continued, the player is asked first. Yes starts melting
		/// and keeps the screen open. No, or any other state, goes to the lobby and schedules a
		/// leaderboard put.
		/// </summary>
		private IEnumerator CoCheckMeltingStarted() {
			if (ZRitualManager.instance.state == ZProfileDataRitual.State.ReadyToStart || ZRitualManager.instance.state == ZProfileDataRitual.State.ReadyToContinue) {
				var jobShowPopup = new ZJobShowMessageBox("start_melting_popup_message", "start_melting_popup_title", ZMessageBoxButtons.YesNo);
				yield return this.ScheduleAndWaitJob(jobShowPopup);
				if (jobShowPopup.ans.dialogResult == ZDialogResult.Yes) {
					OnStartButtonClicked();
				}
				else {
					ZUiManager.instance.ShowScreen("lobby_screen");

					var jobPutToLeaderboard = new ZJobLeaderboardPut(ZLeaderboardUtil.GetInfo());
					jobPutToLeaderboard.Schedule(null);
				}


			}
			else {
				ZUiManager.instance.ShowScreen("lobby_screen");

				var jobPutToLeaderboard = new ZJobLeaderboardPut(ZLeaderboardUtil.GetInfo());
				jobPutToLeaderboard.Schedule(null);
			}
		}


		/// <summary>
		/// Eye effects are left alone while executing, because there they mark the melting process
		/// rather than drop targets.
		/// </summary>
		private void OnDragOrbWidgetEnded(ZUiOrbWidget orbWidget) {
			if (ZRitualManager.instance.state != ZProfileDataRitual.State.Executing) {
				foreach (var slotWidget in _totemSlots) {
					slotWidget.HideEyeEffect();
				}
			}
		}

		private void OnDragOrbWidgetStarted(ZUiOrbWidget orbWidget) {
			if (ZRitualManager.instance.state != ZProfileDataRitual.State.Executing) {
				foreach (var slotWidget in _totemSlots) {
					// Highlights empty totem slots and the totem slot the dragged orb came from as
					// possible drop targets.
					if (slotWidget.isEmpty || orbWidget == slotWidget.orbWidget) {
						slotWidget.ShowEyeEffect();
					}
				}
			}

		}


		private void Bind(bool needUpdateSettings) {
			BindInventorySlots(needUpdateSettings);
			BindTotemSlots(needUpdateSettings);
		}

		/// <summary>
		/// Pairs widget i with the i-th totem slot id from the manager, so widget order must match
		/// the id order.
		/// </summary>
		private void BindTotemSlots(bool needUpdateSettings) {
			var totemSlots = ZRitualManager.instance.totemSlotIds;
			for (int i = 0; i < totemSlots.Count; i++) {

				_totemSlots[i].Bind(ZRitualManager.instance.GetSlot(totemSlots[i]), needUpdateSettings);
			}
		}

		private void BindInventorySlots(bool needUpdateSettings) {
			var inventorySlots = ZRitualManager.instance.inventorySlotIds;
			for (int i = 0; i < inventorySlots.Count; i++) {
				_inventorySlots[i].Bind(ZRitualManager.instance.GetSlot(inventorySlots[i]), needUpdateSettings);
			}
		}


		/// <summary>
		/// Completed does not switch panels. It only rebinds the totems and stops the screen loop,
		/// and the fire sound is stopped by CoRitualCompleted. A state without a case leaves the
		/// view unchanged.
		/// </summary>
		private void UpdateSettings(ZProfileDataRitual.State state) {
			switch (state) {
				case ZProfileDataRitual.State.ReadyToStart:
					SetViewReadyToStart();
					break;
				case ZProfileDataRitual.State.Executing:
					SetViewExecuting();
					break;
				case ZProfileDataRitual.State.Empty:
					SetViewEmpty();
					break;
				case ZProfileDataRitual.State.Interrupted:
					SetViewInterrupted();
					break;
				case ZProfileDataRitual.State.ReadyToContinue:
					SetViewReadyToContinue();
					break;
				case ZProfileDataRitual.State.Completed:
					BindTotemSlots(true);
					ZSfxManager.instance.Stop("ritual_process_screen");
					break;
			}
		}
		/// <summary>
		/// Starts the process sounds stopped later by DoWillHide, the Completed case or
		/// CoRitualCompleted, then begins the timer that drives OnTimerUpdate.
		/// </summary>
		private void SetViewExecuting() {
			ZSfxManager.instance.Play("ritual_process_screen", true, 1f, 0f);
			ZSfxManager.instance.Play("ritual_process_fire", true, 1f, 0f);

			_completeUpgradeWidget.SetActive(true);
			_startUpgradeWidget.SetActive(false);
			_cannotStartUpgradeWidget.SetActive(false);
			_continueUpgradeWidget.SetActive(false);
			_timerWidget.Begin();
			PlayMeltingEffectAction();
		}


		/// <summary>
		/// Uses the same continue panel as ReadyToContinue, but hides the continue button and shows
		/// the paused label. The progress bar is set once here because the timer is ended.
		/// </summary>
		private void SetViewInterrupted() {
			_startUpgradeWidget.SetActive(false);
			_completeUpgradeWidget.SetActive(false);
			_cannotStartUpgradeWidget.SetActive(false);
			_continueUpgradeWidget.SetActive(true);
			_continueButton.gameObject.SetActive(false);
			_pausedText.gameObject.SetActive(true);
			_continueProgressBarWidget.value = ZRitualManager.instance.meltingProgress;
			_continueCompleteTimeText.text = ZMenuUtils.GetFormatedString(ZRitualManager.instance.timeToComplete, 24);
			_timerWidget.TryEnd();
			StopMeltingEffectAction();
		}


		private void SetViewReadyToContinue() {
			_startUpgradeWidget.SetActive(false);
			_completeUpgradeWidget.SetActive(false);
			_cannotStartUpgradeWidget.SetActive(false);
			_continueUpgradeWidget.SetActive(true);
			_continueButton.gameObject.SetActive(true);
			_pausedText.gameObject.SetActive(false);
			_continueCompleteTimeText.text = ZMenuUtils.GetFormatedString(ZRitualManager.instance.timeToComplete, 24);
			_timerWidget.TryEnd();
			StopMeltingEffectAction();
		}


		/// <summary>
		/// Shows the cannot-start panel, with the time text filled from timeToComplete, whereas
		/// ReadyToStart fills it from duration.
		/// </summary>
		private void SetViewEmpty() {
			_startUpgradeWidget.SetActive(false);
			_completeUpgradeWidget.SetActive(false);
			_cannotStartUpgradeWidget.SetActive(true);
			_continueUpgradeWidget.SetActive(false);
			_goResultOrbWidget.SetActive(false);
			_startTimeText.text = ZMenuUtils.GetFormatedString(ZRitualManager.instance.timeToComplete, 24);
			_timerWidget.TryEnd();
			StopMeltingEffectAction();
		}


		private void SetViewReadyToStart() {
			_goResultOrbWidget.SetActive(true);
			_startUpgradeWidget.SetActive(true);
			_completeUpgradeWidget.SetActive(false);
			_cannotStartUpgradeWidget.SetActive(false);
			_continueUpgradeWidget.SetActive(false);
			_startTimeText.text = ZMenuUtils.GetFormatedString(ZRitualManager.instance.duration, 24);

			_timerWidget.TryEnd();
			StopMeltingEffectAction();
		}

		/// <summary>
		/// A gem cost of zero or less shows the localized free label instead of a number.
		/// </summary>
		private void OnTimerUpdate() {

			var meltingTime = ZRitualManager.instance.timeToComplete;
			_completeGemsText.text = ZRitualManager.instance.gemsToComplete > 0 ? ZMenuUtils.GetString(ZRitualManager.instance.gemsToComplete) : ZLocalization.String("free_cost");
			_completeTimeText.text = ZMenuUtils.GetString(meltingTime, 24, false);
			_progressBarWidget.value = ZRitualManager.instance.meltingProgress;
			_continueProgressBarWidget.value = ZRitualManager.instance.meltingProgress;
			_continueCompleteTimeText.text = ZMenuUtils.GetFormatedString(ZRitualManager.instance.timeToComplete, 24);

		}


		/// <summary>
		/// Rechecks the state, so a call outside Executing falls back to stopping the effects.
		/// </summary>
		private void PlayMeltingEffectAction() {
			if (ZRitualManager.instance.state == ZProfileDataRitual.State.Executing) {
				_particleSystemFire.Play();
				foreach (var totemSlot in _totemSlots) {
					totemSlot.ShowEyeEffect();
					totemSlot.orbWidget.DisableEffects();
				}
			}
			else {
				StopMeltingEffectAction();
			}
		}


		private void StopMeltingEffectAction() {
			_particleSystemFire.Stop();
			foreach (var totemSlot in _totemSlots) {
				totemSlot.HideEyeEffect();
				totemSlot.orbWidget.EnableEffects();
			}
		}

		/// <summary>
		/// Both buttons stay disabled for the whole job and are re-enabled afterwards whatever its
		/// outcome. The cost is read once, so the check, the spend and the command all use the same
		/// number.
		/// </summary>
		private IEnumerator CoSpeedUpMeltingByGems() {

			_backButton.interactable = false;
			_completeButton.interactable = false;
			int gemsCosnt = ZRitualManager.instance.gemsToComplete;
			var checkHasEnoughGems = new ZJobCheckEnoughGems(gemsCosnt);
		
			// The breakable sequence runs the enough-gems check before spending, so the spend is
			// skipped when the check breaks the sequence.
			var jobSpendGems = new ZJobSequenceBreakable(
				checkHasEnoughGems,
				new ZJobTrySpentGems(gemsCosnt, "speed_up_ritual")
			);

			// The reduction command asks to cut the full ritual duration, tagged with the gem
			// reason and the spent amount.
			var job = new FenriNo.AppLogic.Time.Client.ZJobTimeTaskReduceDuration(ZRitualManager.instance.meltingJob, jobSpendGems, new ZProfileCmdRitualMeltingTimeReduce { value = ZRitualManager.instance.duration, reason = ZTimeReduceReasonType.Gems, gemsValue = gemsCosnt });
			yield return this.ScheduleAndWaitJob(job);
			_backButton.interactable = true;
			_completeButton.interactable = true;
		}


		private IEnumerator CoDestroyUnwantedOrb(int unwantedOrbValue) {
			_orbWidgetUnwanted.value = unwantedOrbValue;

			// The action receives the unwanted-orb key paired with the widget's game object, and
			// the coroutine waits for the action to finish.
			var action = _aspectAction.PlayAction(_orbDestroyUnwanted, new object[] { ZActionKey.orbUnwanted, _orbWidgetUnwanted.gameObject });
			yield return this.WaitAction(action);
		}
		
		//обработка сообщени√ о выполнении ритуала
		private IEnumerator CoRitualCompleted(FenriNo.AppLogic.Ritual.Common.Profile.ZProfileEventRitualCompleted message, bool needPopUp) {
			// Merges the two totem orbs into the result orb, with the back button disabled for the
			// whole sequence. The replay from ApplyEvents passes false for the popup, while live
			// events pass true.
			backButton.interactable = false;
			ZSfxManager.instance.Stop("ritual_process_screen");
			ZSfxManager.instance.Stop("ritual_process_fire");
			// Shows the left and right input orbs carried by the event before the merge plays.
			_totemSlots[0].Bind(new ZProfileDataOrbSlot { id = 0, locked = false, orbValue = message.leftOrbValue }, true);
			_totemSlots[1].Bind(new ZProfileDataOrbSlot { id = 1, locked = false, orbValue = message.rightOrbValue }, true);

			if (needPopUp) {
				ZUiManager.instance.ShowPopup("ritual_popup", message.orbValue);
				// The merge animation waits until the result popup has been closed.
				yield return new WaitUntil(() => ZUiManager.instance.IsPopupShown("ritual_popup") == false);
			}

		

				_orbWidgetMerged.value = message.orbValue;

			// The totems and the merged orb are locked while the action plays. DoDidHide restores
			// the totems if the screen closes mid-action.
			_orbWidgetMerged.isInteractable = false;
			_totemSlots[0].isInteractable = false;
			_totemSlots[1].isInteractable = false;

			var action = _aspectAction.PlayAction(_orbMergeAction);
			yield return this.WaitAction(action);

			// After the merge, the left totem holds the result and the right one is emptied.
			_totemSlots[0].Bind(new ZProfileDataOrbSlot { id = 0, locked = false, orbValue = message.orbValue }, true);
			_totemSlots[1].Bind(new ZProfileDataOrbSlot { id = 1, locked = false, orbValue = 0 }, true);

			_orbWidgetMerged.isInteractable = true;
			_totemSlots[0].isInteractable = true;
			_totemSlots[1].isInteractable = true;
			ZRitualManager.instance.eventHolder.Remove(message);
			backButton.interactable = true;

			this.SendEvent("orb_merge_finished");
		}
#endregion Handle events
	}
}
