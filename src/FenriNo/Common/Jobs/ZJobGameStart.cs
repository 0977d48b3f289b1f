/*
 * Starts a dungeon run. DoExecute shows a loading popup unless a splash or loading popup is
 * already up, registers for the game-started event and starts CoExecute. The coroutine switches
 * music, builds hero settings from the profile's grade and publishes the start command. It then
 * waits for the event that carries the hero's start position, builds the dungeon view and sets up
 * the hidden hero. It pads loading to at least two seconds, shows the game screen and HUD, and
 * hides the popups. Finally it places the hero in the active room and enters it before answering
 * true. DoFetch and DoForceFetch both re-enable main-game input and unregister; only DoFetch sends
 * the game_started event.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using FenriNo.AppLogic.Consumables.Client;
using FenriNo.Common.Managers;
using FenriNo.Common.Settings.Gameplay.PowerUp;
using FenriNo.Gameplay.View.Dungeon;
using FenriNo.Gameplay.View.Hero;
using FenriNo.Menu.Jobs;
using FenriNo.Profile;
using FenriNo.Settings.Core;
using FenriNo.Settings.Gameplay;
using FenriNo.Settings.Hero;
using FenriNo.Settings.Store;
using JalriNor;
using JalriNor.Global;
using JalriNor.Input;
using JalriNor.Input.Enum;
using JalriNor.Skeleton;
using FenriNo.Common.Settings.Gameplay;
using FenriNo.Gameplay.Common.Commands;
using FenriNo.Gameplay.Common.Events;
using FenriNo.Gameplay.Controller;
using FenriNo.Menu.Frames;
using FenriNo.Menu.Popups;
using FenriNo.Skeleton.Commands;
using FenriNo.Skeleton.Events;
using FenriNo.Skeleton.Messages;
using ZEventBus = FenriNo.Common.Messaging.ZEventBus;
using ZCommandBus = FenriNo.Common.Messaging.ZCommandBus;
using ZSettingsManager = FenriNo.AppLogic.Settings.Common.ZSettingsManager;

namespace FenriNo.Common.Jobs
{
    public class ZJobGameStart : ZJobSimple<ZAnsSimple>, ZIEventHandler<ZGpEventGameStarted>
    {
        /// <summary>
        /// Minimum time the loading popup stays up, measured from the start of CoExecute.
        /// </summary>
        private static readonly TimeSpan _minDelay = TimeSpan.FromSeconds(2);
        private ZGameplayModeSettings _gameplayModeSettings;
        /// <summary>
        /// Passed to the start command as orbBooster.
        /// </summary>
        private int _spentKeys;
        private ZVector3 _startHeroPosition;
        private ZHeroSettings _heroSettings;
        /// <summary>
        /// Set by Handle; CoExecute polls it each frame.
        /// </summary>
        private bool _dungeonCreated;

        public ZJobGameStart(ZGameplayModeSettings gameplayModeSettings, int spentKeys)
        {
            _gameplayModeSettings = gameplayModeSettings;
            _spentKeys = spentKeys;

        }

        protected override void DoExecute()
        {
            // Avoids stacking a loading popup over a splash or loading popup already shown.
            if (!ZNewGlob<ZUiManager>.instance.IsPopupShown(ZUiPopupKey.splashPopup)
                && !ZNewGlob<ZUiManager>.instance.IsPopupShown(ZUiPopupKey.loadingPopup))
            {
                ZNewGlob<ZUiManager>.instance.ShowPopup(ZUiPopupKey.loadingPopup, "LOADING...");
            }

            ZEventBus.GetBus("gameplay").RegisterHandler<ZGpEventGameStarted>(this);
            StartCoroutine(CoExecute());
        }

        protected override void DoFetch(ZAnsSimple ans)
        {
            ZNewGlob<ZInputManager>.instance.EnableLayer(ZInputLayer.mainGame);
            ZEventBus.GetBus("gameplay").UnRegisterHandler<ZGpEventGameStarted>(this);
            
            // Reads _heroSettings, which CoExecute assigns before it calls Fetch.
            var data = new Dictionary<string, object> {{"gameplay_mode_settings", _gameplayModeSettings}, {"player_hp", _heroSettings.health.value}};
            this.SendEvent("game_started", data);
        }

        protected override ZAnsSimple CreateForceFetchAns(bool ansCode)
        {
            return new ZAnsSimple(ansCode);
        }

        protected override void DoForceFetch(ZAnsSimple ans, ref ZIJob restoringJob)
        {
            // Stops CoExecute wherever it is, e.g. in the middle of the dungeon build.
            StopAllCoroutines();
            ZNewGlob<ZInputManager>.instance.EnableLayer(ZInputLayer.mainGame);
            ZEventBus.GetBus("gameplay").UnRegisterHandler<ZGpEventGameStarted>(this);
        }

        public void Handle(ZGpEventGameStarted eventGameStarted)
        {
            _dungeonCreated = true;
            _startHeroPosition = eventGameStarted.startHeroPosition;
        }

        private IEnumerator CoExecute()
        {

            ZNewGlob<ZSfxManager>.instance.Stop("lobby_background");
            ZNewGlob<ZSfxManager>.instance.Stop("lobby_fireplace");
            ZNewGlob<ZSfxManager>.instance.Play("gameplay_background", true, 1, 0);
            
            
            // Start of the interval checked against _minDelay.
            var startTime = ZNewGlob<ZTimeManager>.instance.nowUtc;

            
            _heroSettings = new ZHeroSettings();
            // Hero stats come from the grade table applied at the profile's hero grade.
            _heroSettings.ApplyGrades(ZSettingsManager.instance.GetSettings<ZGradeRoomObjectTableSettings>(), ZNewGlob<ZProfileManager>.instance.profile.hero.grade);
            
            var cmdGame = new ZGpCmdGameStart
            {
                profileId = ZNewGlob<ZProfileManager>.instance.profile.id,
                gameplayModeSettings = _gameplayModeSettings,
                orbBooster = _spentKeys,
                orbProbability = _gameplayModeSettings.dungeonSettings.starsSettings.orbProbability[3] * ZNewGlob<ZProfileManager>.instance.profile.dungeon.baseOrbProbability.probability,
                heroSettings = _heroSettings
            };
            
            ZCommandBus.GetBus("gameplay").Publish(cmdGame);
            
            // Skips at least one frame after publishing, before polling for the game-started
            // event.
            yield return null;
            
            while (!_dungeonCreated)
                yield return null;

            // Builds the dungeon view only after the gameplay side reports the dungeon created.
            yield return ZNewGlob<ZDungeonViewFactory>.instance.Build(_gameplayModeSettings.dungeonSettings);

            ZHeroViewController.current.Setup(_heroSettings, _gameplayModeSettings);

            // The hero is kept hidden until SetToRoom places it.
            yield return ZHeroViewController.current.SetVisible(false);

            var currentTime = ZNewGlob<ZTimeManager>.instance.nowUtc;
            var elapsedTime = currentTime - startTime;
            // E.g. a 0.5 s load waits another 1.5 s; loads of 2 s or more add no wait.
            if (elapsedTime.Ticks < _minDelay.Ticks)
                yield return new WaitForSeconds((float) (_minDelay - elapsedTime).TotalSeconds);

            ZNewGlob<ZUiManager>.instance.ShowScreen("game_screen", _gameplayModeSettings.dungeonSettings);

            ZUiFrame frame = ZNewGlob<ZUiManager>.instance.GetFrame(ZUiFrameKey.gameHudFrame);
            var controller = frame.GetComponent<ZUiGameplayHudFrameController>();
            controller.SetGameplayMode(_gameplayModeSettings.type);

            // Waits until the UI manager reports the game screen as shown.
            yield return new WaitWhile(() => !ZNewGlob<ZUiManager>.instance.IsScreenShown("game_screen"));

            yield return new WaitForSeconds(0.1f);

            // Try variants, since either popup may not be shown.
            ZNewGlob<ZUiManager>.instance.TryHidePopup(ZUiPopupKey.loadingPopup);
            ZNewGlob<ZUiManager>.instance.TryHidePopup(ZUiPopupKey.splashPopup);

            yield return new WaitForSeconds(0.25f);
            
            var eventParams = new Dictionary<string, object> {{"gameplay_mode_settings", _gameplayModeSettings}};
            this.SendEvent("dungeon_generated", eventParams);
            
            // Uses the start position received in Handle, facing down.
            yield return ZHeroViewController.current.SetToRoom(ZNewGlob<ZDungeonViewFactory>.instance.current.activeRoom, _startHeroPosition, ZDirection.Down);

            yield return ZNewGlob<ZDungeonViewFactory>.instance.current.Enter();

            // Answers true only after the dungeon has been entered.
            Fetch(new ZAnsSimple(true));
        }

    }
}
