/*
 * Runs one tutorial step that takes the player from the lobby through a raid, a guided dungeon
 * run, the result spin and a first orb merge on the ritual screen. CoExecute runs a fixed chain of
 * coroutines. Each stage locks most controls, points the tutorial arrow or a tooltip at the one
 * allowed action, then waits on a screen change, a callback flag or an event-bus job; most awaited
 * jobs are kept in _executingJobs while they run. Fields carry data between stages: the mode
 * settings from the opponent search feed the game start, and the game-finished message feeds the
 * result screen's spin jobs. A ritual-ready flag is set through an event subscription made in
 * CoShowResult and is read in CoStartMerging.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using FenriNo.AppLogic.Mission.Client.Ui;
using FenriNo.AppLogic.Offer.Client.Ui;
using FenriNo.AppLogic.Pve.Client.Ui;
using FenriNo.AppLogic.Pvp.Client;
using FenriNo.AppLogic.Ritual.Client;
using FenriNo.AppLogic.Ritual.Client.Ui;
using FenriNo.AppLogic.Ritual.Common.Profile;
using FenriNo.Common.Jobs;
using FenriNo.Common.Managers;
using FenriNo.Common.Messaging;
using FenriNo.Gameplay.Common.Events;
using FenriNo.Gameplay.Common.Events.Hero;
using FenriNo.Gameplay.Common.Events.Room.Monster;
using FenriNo.Gameplay.Job;
using FenriNo.Gameplay.View.Hero;
using FenriNo.Menu.Frames;
using FenriNo.Menu.Jobs;
using FenriNo.Menu.Popups.Tutorial;
using FenriNo.Menu.Screens;
using FenriNo.Menu.Widgets;
using FenriNo.Menu.Widgets.Lobby;
using FenriNo.Settings.Gameplay;
using FenriNo.Gameplay.Common.Settings.Ext;
using JalriNor;
using JalriNor.Global;

namespace FenriNo.AppLogic.Tutorial.Client
{
    [ZAttTutorialStep( index = 4 )]
    public class ZJobTutorialStep5_1 : ZJobBaseTutorialStep
    {
        /// <summary>
        /// Set by CoRaid only when the opponent search succeeds, and later passed to ZJobGameStart;
        /// if the search fails it keeps its previous value.
        /// </summary>
        private ZGameplayModeSettings _gameplayModeSettings;
        /// <summary>
        /// Message taken from the game-finished wait job; its mode type, orb probability and orb
        /// value build the result screen's spin and respin jobs.
        /// </summary>
        private ZGpEventGameFinished _eventGameFinished;
        /// <summary>
        /// Reset and subscribed at the end of CoShowResult, before the result screen can be left,
        /// so a ready event raised before CoStartMerging starts waiting is not lost.
        /// </summary>
        private bool _ritualScreenIsReady;

        /// <summary>
        /// Each of these properties looks the controller up again by its key on every access;
        /// nothing is cached.
        /// </summary>
        public ZUiLobbyScreenController lobbyScreenController
        {
            get { return GetScreenController<ZUiLobbyScreenController>( "lobby_screen" ); }
        }
        public ZUiPveMapScreenController pveMapScreenController
        {
            get { return GetScreenController<ZUiPveMapScreenController>( "pve_screen" ); }
        }
        
        public ZUiRitualScreenController ritualScreenController
        {
            get { return GetScreenController<ZUiRitualScreenController>( "ritual_screen" ); }
        }
        
        public ZUiLobbyHudFrameController lobbyHudFrameController
        {
            get { return GetFrameController<ZUiLobbyHudFrameController>( ZUiFrameKey.lobbyHudFrame ); }
        }
        public ZUiSearchOpponentScreenController searchOpponentScreenController
        {
            get { return GetScreenController<ZUiSearchOpponentScreenController>( "search_opponent_screen" ); }
        }
        public ZUiBrakeInDungeonScreenController brakeInDungeonScreenController
        {
            get { return GetScreenController<ZUiBrakeInDungeonScreenController>( "brake_in_dungeon_screen" ); }
        }
        public ZUiGameplayHudFrameController gameplayHudFrameController
        {
            get { return GetFrameController<ZUiGameplayHudFrameController>( ZUiFrameKey.gameHudFrame );}
        }
        public ZUiResultScreenController resultScreenController
        {
            get { return GetScreenController<ZUiResultScreenController>( "result_screen" ); }
        }
        

        /// <summary>
        /// The order matters: each stage waits for the screen that the player's action in the
        /// previous stage opens.
        /// </summary>
        protected override IEnumerator CoExecute()
        {
            DisableWidgets();
            yield return CoShowRaideButton();
            yield return CoStartBattle();
            yield return CoStartGame();
            yield return CoWaitGameFinished();
            yield return CoShowResult();
            yield return CoStartMerging();
        }

        /// <summary>
        /// The ritual-ready subscription exists only between the end of CoShowResult and the wait
        /// in CoStartMerging, so the Try form is used when the step is restored at an arbitrary
        /// point.
        /// </summary>
        protected override void DoForceFetch(ZAnsSimple ans, ref ZIJob restoringJob) {
            this.TryUnsubscribeEvent( "ritual_screen_is_ready", OnRitualScreenIsReady);
            
            base.DoForceFetch(ans, ref restoringJob);
        }

        /// <summary>
        /// Lobby widgets stay visible but cannot be touched, and the offer, mission and defence
        /// widgets are hidden outright; the raid button is enabled again in CoShowRaideButton.
        /// </summary>
        private void DisableWidgets()
        {
            foreach (var widget in lobbyScreenController.GetWidgets())
            {
                widget.isVisible = true;
                widget.isInteractable = false;
            }
            lobbyScreenController.raidButton.interactable = false;
            lobbyScreenController.helpButton.interactable = false;
            lobbyScreenController.leagueKingsButton.interactable = false;
            lobbyScreenController.leaguesButton.interactable = false;
            lobbyScreenController.GetWidget<ZUiOfferLobbyWidget>().isVisible = false;
            lobbyScreenController.GetWidget<ZUiMissionLobbyWidget>().isVisible = false;
            lobbyScreenController.GetWidget<ZUiDefenceLobbyWidget>().isVisible = false;
            lobbyScreenController.chestMashineLobbyWidget.isInteractable = false;
            lobbyHudFrameController.gemsWidget.isInteractable = false;
        }
        
        /// <summary>
        /// Shows the lobby if needed and yields one frame before using its controls, then guides
        /// the player through the raid button on the lobby and on the PvE map.
        /// </summary>
        private IEnumerator CoShowRaideButton() {
            if (!ZUiManager.instance.IsScreenShown( "lobby_screen")) {
                ZUiManager.instance.ShowScreen("lobby_screen", null);
                yield return null;
            }
            ZUiManager.instance.TryHidePopup(ZUiPopupKey.loadingPopup);
            ZUiManager.instance.TryHidePopup(ZUiPopupKey.splashPopup);
            // Half-second pause after the loading and splash popups are hidden, before the raid
            // button is unlocked and marked.
            yield return new WaitForSeconds(0.5f);
            lobbyScreenController.raidButton.interactable = true;
            ZUiTutorialArrow.instance.Show(lobbyScreenController.raidButton.GetComponent<RectTransform>(), 0);
            
            // The lobby closing means the raid button was used; the PvE raid button is locked
            // right away so it can't be pressed before the tutorial routes it.
            yield return new WaitWhile( () => ZUiManager.instance.IsScreenShown( "lobby_screen"));
            ZUiTutorialArrow.instance.TryHide();
            pveMapScreenController.raidButton.isInteractable = false;
            
            yield return new WaitWhile( () => !ZUiManager.instance.IsScreenShown( "pve_screen" ) );
            pveMapScreenController.backButton.interactable = false;
            pveMapScreenController.homeWidget.isInteractable = false;
            // GetLevelWidgets is turned into an array so Array.ForEach can lock every level
            // widget.
            Array.ForEach( pveMapScreenController.GetLevelWidgets().ToArray(), x => x.isInteractable = false );
            
            // The map's raid action is set to CoRaid for this step and cleared once the click has
            // been seen.
            pveMapScreenController.raidButtonTask = CoRaid;
            pveMapScreenController.raidButton.isInteractable = true;
            ZUiTutorialArrow.instance.Show(pveMapScreenController.raidButton.GetComponent<RectTransform>(), 0);
            bool isRaidButtonClicked = false;
            // The handler only raises a local flag; it is removed right after the click so it does
            // not stay attached to the screen.
            Action raidButtonClickedHandler = () => { isRaidButtonClicked = true; };
            pveMapScreenController.eventRaidButtonClicked += raidButtonClickedHandler;
            yield return new WaitWhile( () => !isRaidButtonClicked);
            pveMapScreenController.eventRaidButtonClicked -= raidButtonClickedHandler;
            ZUiTutorialArrow.instance.TryHide();

            pveMapScreenController.raidButtonTask = null;
        }
        
        /// <summary>
        /// Runs the opponent search and, only on a successful answer, stores its mode settings and
        /// opens the search-opponent screen with them; on failure nothing is shown.
        /// </summary>
        private IEnumerator CoRaid() {
            var job = new ZJobSearchOpponent(null);
            yield return ScheduleAndWaitJob(job);
            if (job.ans.isSuccessful) {
                _gameplayModeSettings = job.ans.gameplayModeSettings;
                ZUiManager.instance.ShowScreen( "search_opponent_screen", _gameplayModeSettings);
            }
        }
        
        /// <summary>
        /// The back button is locked before the screen appears, and the skip group is hidden once
        /// it is shown; both are restored in CoStartGame.
        /// </summary>
        private IEnumerator CoStartBattle() {
            searchOpponentScreenController.backButton.interactable = false;
            yield return new WaitWhile( () => !ZUiManager.instance.IsScreenShown( "search_opponent_screen"));
            searchOpponentScreenController.isSkipGroupShown = false;
            yield return new WaitForSeconds(0.7f);
            // Dialog jobs are added to _executingJobs only while they are awaited, and the same
            // pattern repeats in later stages.
            var jobShowTutorialDialog = new ZJobShowDialog("tutorial_dialog_10");
            _executingJobs.Add( jobShowTutorialDialog );
            yield return ScheduleAndWaitJob( jobShowTutorialDialog );
            _executingJobs.Remove( jobShowTutorialDialog );
            ZUiTutorialArrow.instance.Show(searchOpponentScreenController.attackButton.GetComponent<RectTransform>(), 0);
            ZUiManager.instance.ShowPopup( ZUiPopupKey.tutorialTooltipPopup, "tooltip_4" );
            
            // Leaving the search screen means the attack was chosen; the arrow and tooltip_4 are
            // then removed.
            yield return new WaitWhile( () => ZUiManager.instance.IsScreenShown( "search_opponent_screen" ) );
            ZUiTutorialArrow.instance.TryHide();
            ZUiManager.instance.TryHidePopup( ZUiPopupKey.tutorialTooltipPopup );
        }
        
        /// <summary>
        /// Restores the search screen controls changed for the tutorial, then waits for the
        /// entrance to be found and starts the game with the number of keys reported.
        /// </summary>
        private IEnumerator CoStartGame() {
            yield return new WaitWhile( () => !ZUiManager.instance.IsScreenShown( "brake_in_dungeon_screen" ) );
            ZUiManager.instance.ShowPopup( ZUiPopupKey.tutorialTooltipPopup, "tooltip_5" );
            searchOpponentScreenController.backButton.interactable = true;
            searchOpponentScreenController.isSkipGroupShown = true;
            
            brakeInDungeonScreenController.backButton.interactable = false;
            bool entranceFound = false;
            int spentKeys = 0;
            // The handler records the key count from the screen and sets the flag that ends the
            // wait below; it is detached afterwards so later visits use no tutorial hook.
            brakeInDungeonScreenController.entranceFoundHandler = keys => {
                spentKeys = keys;
                entranceFound = true;
            };
            yield return new WaitWhile( () => !entranceFound );
            ZUiManager.instance.TryHidePopup( ZUiPopupKey.tutorialTooltipPopup );
            brakeInDungeonScreenController.backButton.interactable = true;
            brakeInDungeonScreenController.entranceFoundHandler = null;
            
            gameplayHudFrameController.ShowTopPanel();
            gameplayHudFrameController.backButton.gameObject.SetActive( false );
            
            // Uses the settings from CoRaid together with the keys spent on finding the entrance.
            var jobGameStart = new ZJobGameStart(_gameplayModeSettings, spentKeys);
            _executingJobs.Add( jobGameStart );
            yield return ScheduleAndWaitJob( jobGameStart );
            _executingJobs.Remove( jobGameStart );
        }
        
        /// <summary>
        /// Shows tooltip_6 during play and waits for the game to finish, then prepares the result
        /// screen's spin jobs and waits for that screen.
        /// </summary>
        private IEnumerator CoWaitGameFinished() {
            ZUiManager.instance.ShowPopup(ZUiPopupKey.tutorialTooltipPopup, "tooltip_6" );
            var jobWaitHeroDamageEvent = new ZJobWaitEvent<ZGpEventHeroDamageGot>(ZEventBus.GetBus("gameplay"));
            _executingJobs.Add( jobWaitHeroDamageEvent );
            jobWaitHeroDamageEvent.Schedule();
            // Both the hero-damage and monster-destroyed waits share this handler, so whichever
            // event arrives first hides tooltip_6.
            Action<ZIJob> eventFetchedHandler = job => ZUiManager.instance.TryHidePopup( ZUiPopupKey.tutorialTooltipPopup );
            jobWaitHeroDamageEvent.eventFetch += eventFetchedHandler;
            var jobWaitMonsterDestroyed = new ZJobWaitEvent<ZGpEventMonsterDestroyed>(ZEventBus.GetBus("gameplay"));
            _executingJobs.Add( jobWaitMonsterDestroyed );
            jobWaitMonsterDestroyed.Schedule();
            jobWaitMonsterDestroyed.eventFetch += eventFetchedHandler;
            // The hero view runs these at the end of the game: first the failure dialog check,
            // then the result display.
            ZHeroViewController.current.beforeFinishAction = CoShowUnsuccessfulResult;
            ZHeroViewController.current.finishAction = CoShowResult;
            var jobWaitEventGameFinished = new ZJobWaitEvent<ZGpEventGameFinished>(ZEventBus.GetBus("gameplay"));
            _executingJobs.Add( jobWaitEventGameFinished );
            yield return ScheduleAndWaitJob( jobWaitEventGameFinished );
            _executingJobs.Remove( jobWaitEventGameFinished );
            _executingJobs.Remove( jobWaitHeroDamageEvent );
            _executingJobs.Remove( jobWaitMonsterDestroyed );
            jobWaitHeroDamageEvent.eventFetch -= eventFetchedHandler;
            jobWaitMonsterDestroyed.eventFetch -= eventFetchedHandler;
            ZUiManager.instance.TryHidePopup( ZUiPopupKey.tutorialTooltipPopup );
            // A wait whose event never arrived is still executing and is force-fetched with false
            // so it does not outlive the stage.
            if (jobWaitHeroDamageEvent.isExecuting) {
                jobWaitHeroDamageEvent.ForceFetch(false);
            }
            if (jobWaitMonsterDestroyed.isExecuting) {
                jobWaitMonsterDestroyed.ForceFetch(false);
            }
            ZUiManager.instance.TryHidePopup( ZUiPopupKey.tutorialTooltipPopup );
            _eventGameFinished = jobWaitEventGameFinished.ans.message;
            // The OK button stays locked until dialog 11 has been shown in CoShowResult.
            resultScreenController.okButton.interactable = false;
            resultScreenController.jobSpin = new ZJobSpin( _eventGameFinished.gameplayModeSettings.type,
                _eventGameFinished.orbProbability, _eventGameFinished.GetOrbValue(), true);
            resultScreenController.jobRespin = new ZJobRespin(_eventGameFinished.gameplayModeSettings.type,
                _eventGameFinished.orbProbability, _eventGameFinished.GetOrbValue(), 0, true);
            
            
            // The result screen is opened by the hero view's finish action, CoShowResult with
            // message and settings, and only on a successful game.
            yield return new WaitWhile( () => !ZUiManager.instance.IsScreenShown( "result_screen" ) );
        }

        /// <summary>
        /// Clears itself so it runs once. On a failed game it disables the activity manager and
        /// shows the failure dialog; on success it does nothing.
        /// </summary>
        private IEnumerator CoShowUnsuccessfulResult(ZGpEventGameFinished message)
        {
            ZHeroViewController.current.beforeFinishAction = null;
            if (!message.isSuccessful)
            {
                ZActivityManager.instance.Disable();
                var jobShowTutorialDialog = new ZJobShowDialog("dialog_failure");
                _executingJobs.Add( jobShowTutorialDialog );
                yield return ScheduleAndWaitJob( jobShowTutorialDialog );
                _executingJobs.Remove( jobShowTutorialDialog );
            }
        }

        /// <summary>
        /// Clears itself, waits one frame, then logs out on a failed game, or on success opens the
        /// result screen with the mode and result and hides the loading popup.
        /// </summary>
        private IEnumerator CoShowResult(ZGpEventGameFinished message, ZGameplayModeSettings settings)
        {
            ZHeroViewController.current.finishAction = null;
            yield return null;
            if (!message.isSuccessful) {
                ZActivityManager.instance.Logout();
            } else {
                var param = new Dictionary<string, object>{ {"mode", settings}, {"result", message}};
                ZUiManager.instance.ShowScreen( "result_screen", param );
                ZUiManager.instance.HidePopup( ZUiPopupKey.loadingPopup, null );
            }
        }

        /// <summary>
        /// Waits until the result screen reports the kings hidden, shows dialog 11, then unlocks
        /// and marks the OK button and waits for the screen to close.
        /// </summary>
        private IEnumerator CoShowResult()
        {
            bool spinCompleted = false;
            // The delegate only sets the flag; it is unsubscribed as soon as the wait ends.
            ZEventEntry.EventDelegate spinCompletedDelegate = a => {
                spinCompleted = true;
            };
            spinCompleted = false;
            this.SubscribeEvent( "result_screen_kings_hided", spinCompletedDelegate );
            // Restores the gameplay back button hidden in CoStartGame.
            gameplayHudFrameController.backButton.gameObject.SetActive( true );
            var removeShieldCommand = new FenriNo.AppLogic.Shield.Common.Profile.ZProfileCmdShieldRemove();
            // Publishes a shield-remove command on the appLogic command bus while waiting for the
            // spin.
            FenriNo.Common.Messaging.ZCommandBus.GetBus("appLogic").Publish( removeShieldCommand );
            yield return new WaitWhile( () => !spinCompleted );
            
            this.UnsubscribeEvent( "result_screen_kings_hided", spinCompletedDelegate );
            var jobShowTutorialDialog = new ZJobShowDialog("tutorial_dialog_11");
            _executingJobs.Add( jobShowTutorialDialog );
            yield return ScheduleAndWaitJob( jobShowTutorialDialog );
            _executingJobs.Remove( jobShowTutorialDialog );
            resultScreenController.okButton.interactable = true;
            ZUiTutorialArrow.instance.Show(resultScreenController.okButton.GetComponent<RectTransform>(), 0);
            _ritualScreenIsReady = false;
            // Subscribed before OK is pressed so the ready event cannot be missed between screens;
            // CoStartMerging removes it.
            this.SubscribeEvent("ritual_screen_is_ready", OnRitualScreenIsReady);
            yield return new WaitWhile( () => ZUiManager.instance.IsScreenShown( "result_screen" ) );
            ZUiTutorialArrow.instance.TryHide();
            // The tutorial spin jobs set in CoWaitGameFinished are cleared once the result screen
            // is gone.
            resultScreenController.jobSpin = null;
            resultScreenController.jobRespin = null;
        }

        private void OnRitualScreenIsReady(ZEventContext eventContext)
        {
            _ritualScreenIsReady = true;
        }
        
        /// <summary>
        /// Locks every inventory and totem slot, then guides one orb from an inventory slot to a
        /// totem slot, then the ritual start, then leaving the screen.
        /// </summary>
        private IEnumerator CoStartMerging() {
            yield return new WaitWhile( () => !ZUiManager.instance.IsScreenShown( "ritual_screen" ) );
            
            foreach( var slotId in ZRitualManager.instance.inventorySlotIds ) {
                ritualScreenController.GetSlotWidget( slotId ).isInteractable = false;
            }

            foreach( var slotId in ZRitualManager.instance.totemSlotIds ) {
                ritualScreenController.GetSlotWidget( slotId ).isInteractable = false;
            }
            ritualScreenController.completeButton.interactable = false;
            ritualScreenController.leaguesButton.interactable = false;
            ritualScreenController.backButton.interactable = false;
            ritualScreenController.startButton.interactable = true;
            // The source is the first inventory slot holding an orb (orbValue above zero) and the
            // target is the first empty totem slot (orbValue zero or less).
            var fromIndex = ZRitualManager.instance.inventorySlotIds.Find( x => ZRitualManager.instance.GetSlot( x ).orbValue > 0 );
            var fromSlotWidget = ritualScreenController.GetSlotWidget( fromIndex );
            
            var toIndex = ZRitualManager.instance.totemSlotIds.Find( x => ZRitualManager.instance.GetSlot( x ).orbValue <= 0 );
            var toSlotWidget = ritualScreenController.GetSlotWidget( toIndex );
            
            
            // Waits for the flag set by OnRitualScreenIsReady, then drops that subscription.
            yield return new WaitWhile( () => !_ritualScreenIsReady );
            this.TryUnsubscribeEvent( "ritual_screen_is_ready", OnRitualScreenIsReady );
            var jobShowTutorialDialog = new ZJobShowDialog("tutorial_dialog_12");
            _executingJobs.Add( jobShowTutorialDialog );
            yield return ScheduleAndWaitJob( jobShowTutorialDialog );
            _executingJobs.Remove( jobShowTutorialDialog );

            // Only the chosen source and target slots are unlocked for the swipe.
            fromSlotWidget.isInteractable = true;
            toSlotWidget.isInteractable = true;
            ZUiManager.instance.ShowPopup( ZUiPopupKey.tutorialTooltipPopup, "tooltip_7" );
            ZUiSwipeTooltip.instance.Show(fromSlotWidget.GetComponent<RectTransform>().position, toSlotWidget.GetComponent<RectTransform>().position, 2f);
            bool orbWasSet = false;
            // Each orbs-swapped event gets a new wait job; only a swap into the target slot ends
            // the loop, and any other swap just waits again.
            while( !orbWasSet ) {
                var jobWaitEvent = new ZJobWaitEvent<ZProfileEventOrbsSwapped>(ZEventBus.GetBus("appLogic"));
                _executingJobs.Add( jobWaitEvent );
                yield return ScheduleAndWaitJob( jobWaitEvent );
                _executingJobs.Remove( jobWaitEvent );
                if( toSlotWidget.slotId == jobWaitEvent.ans.message.toSlotIndex ) {
                    orbWasSet = true;
                }
            }

            ZUiSwipeTooltip.instance.Hide();
            ZUiManager.instance.TryHidePopup( ZUiPopupKey.tutorialTooltipPopup );

            // All slots are locked again so only the start button is left to press.
            foreach( var slotId in ZRitualManager.instance.inventorySlotIds ) {
                ritualScreenController.GetSlotWidget( slotId ).isInteractable = false;
            }
            
            foreach( var slotId in ZRitualManager.instance.totemSlotIds ) {
                ritualScreenController.GetSlotWidget( slotId ).isInteractable = false;
            }
            ZUiManager.instance.ShowPopup( ZUiPopupKey.tutorialTooltipPopup, "tooltip_8" );
            ZUiTutorialArrow.instance.Show(ritualScreenController.startButton.GetComponent<RectTransform>(), 30);
            // Waits for the ritual melting to start, which ends the start-button prompt.
            var jobWaitStartRitual = new ZJobWaitEvent<ZProfileEventRitualMeltingStarted>(ZEventBus.GetBus("appLogic"));
            _executingJobs.Add( jobWaitStartRitual );
            yield return ScheduleAndWaitJob( jobWaitStartRitual );
            _executingJobs.Remove( jobWaitStartRitual );
            ZUiManager.instance.TryHidePopup( ZUiPopupKey.tutorialTooltipPopup );
            ZUiTutorialArrow.instance.TryHide();
            
            jobShowTutorialDialog = new ZJobShowDialog("tutorial_dialog_13");
            _executingJobs.Add( jobShowTutorialDialog );
            yield return ScheduleAndWaitJob( jobShowTutorialDialog );
            _executingJobs.Remove( jobShowTutorialDialog );
            ritualScreenController.backButton.interactable = true;
            
            // The back button is unlocked after dialog 13, and leaving the ritual screen ends the
            // step.
            ZUiTutorialArrow.instance.Show(ritualScreenController.backButton.GetComponent<RectTransform>(), -30);
            yield return new WaitWhile( () => ZUiManager.instance.IsScreenShown( "ritual_screen" ) );
            ZUiTutorialArrow.instance.TryHide();
        }
    }
}
