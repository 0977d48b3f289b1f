/*
 * Controls the upgrades screen. While it is shown, the lobby background frame is blurred and the
 * screen listens for upgrade completion, then undoes both on hide. A completed upgrade opens the
 * upgrade popup with its id. A coroutine waits for that popup to hide, then raises the level of
 * the matching monster group in both rooms of the hero dungeon widget. The test dungeon button
 * raises an event, runs a test dungeon job and starts gameplay only when the job succeeds.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using JalriNor;
using JalriNor.Global;
using JalriNor.Logic.Actions;
using JalriNor.Skeleton;
using FenriNo.AppLogic.Dungeon.Client;
using FenriNo.AppLogic.Settings.Common;
using FenriNo.Common.Managers;
using FenriNo.Common.Jobs;
using FenriNo.Common.View;
using FenriNo.Gameplay.Job;
using FenriNo.Menu.Effects;
using FenriNo.Menu.Utils;
using FenriNo.Menu.Widgets;
using FenriNo.AppLogic.Defence.Client;
using FenriNo.Menu.Screens;
using FenriNo.Settings.Gameplay.Dungeon;

namespace FenriNo.AppLogic.Upgrade.Client.Ui
{
    public class ZUiUpgradesScreenController : ZUiBaseWidget
    {
        /// <summary>
        /// Raised before the test coroutine starts; with no subscribers it is skipped.
        /// </summary>
        public event Action eventOnTestDungeonButtonClicked;

        public ZButton backButton
        {
            get { return _backButton; }
        }

        public ZButton testDungeonButton
        {
            get { return _testDungeonButton; }
        }

        public ZButton workshopButton
        {
            get { return _workshopButton; }
        }

        public List<ZUiUpgradableObjectBaseWidget> upgradeWidgets
        {
            get { return _upgradeWidgets; }
        }

        public List<ZUiUpgradeRoomObjectWidget> upgradeRoomObjectWidgets
        {
            get { return _upgradeRoomObjectWidgets; }
        }

        /// <summary>
        /// Played through _aspectAction with a "target" of 0 on each DoDidShow.
        /// </summary>
        [SerializeField]
        private ZAction _scrollAction;
        [SerializeField]
        private ZAspectAction _aspectAction;
        [SerializeField]
        private List<ZUiUpgradeRoomObjectWidget> _upgradeRoomObjectWidgets;
        [SerializeField]
        private List<ZUiUpgradableObjectBaseWidget> _upgradeWidgets;
        [SerializeField]
        private ZButton _testDungeonButton;
        [SerializeField]
        private ZButton _backButton;
        [SerializeField]
        private ZButton _workshopButton;
        [SerializeField]
        private GameObject _workshopNotification;
        [SerializeField]
        private ZUiHeroDungeonWidget _heroDungeonWidget;
        /// <summary>
        /// Passed to each monster group's UpdateLevel after an upgrade completes.
        /// </summary>
        [SerializeField]
        private ZAction _updateLevelAction;

        /// <summary>
        /// Handle of the latest popup-wait coroutine. A new completion overwrites it, so only the
        /// most recent wait can be stopped.
        /// </summary>
        private Coroutine _waitPopupHideCoroutine;

        /// <summary>
        /// The completion handler is added here and removed in DoWillHide, so it runs only between
        /// show and hide. The workshop badge is optional, hence the null check.
        /// </summary>
        protected override void DoWillShow(object context)
        {
            ZNewGlob<ZBlurManager>.instance.EnableBlur(ZNewGlob<ZUiManager>.instance.GetFrame(ZUiFrameKey.lobbyBackgroundFrame));
            ZNewGlob<ZUpgradesManager>.instance.upgradeCompleted += OnUpgradeCompleted;
            
            ZNewGlob<ZSfxManager>.instance.Play("lobby_background", true, ZNewGlob<ZSfxManager>.instance.backgroundMusicScale, 0f);
            ZNewGlob<ZSfxManager>.instance.Play("lobby_fireplace", true, ZNewGlob<ZSfxManager>.instance.backgroundMusicScale, 0f);
            
            if (_workshopNotification != null)
            {
                _workshopNotification.SetActive(ZNewGlob<ZDefenceManager>.instance.HasMapToUnseal());
            }
        }

        /// <summary>
        /// Stops a wait left over from an earlier completion, so a stale wait cannot update monster
        /// levels later.
        /// </summary>
        protected override void DoDidShow(object context)
        {
            _aspectAction.PlayAction(_scrollAction, new KeyValuePair<string, object>("target", 0f));
            
            if (_waitPopupHideCoroutine != null)
            {
                StopCoroutine(_waitPopupHideCoroutine);
                _waitPopupHideCoroutine = null;
            }
        }

        protected override void DoWillHide()
        {
            ZNewGlob<ZBlurManager>.instance.DisableBlur(ZNewGlob<ZUiManager>.instance.GetFrame(ZUiFrameKey.lobbyBackgroundFrame));
            ZNewGlob<ZUpgradesManager>.instance.upgradeCompleted -= OnUpgradeCompleted;
        }

        public void OnBackButtonClicked()
        {
            ZNewGlob<ZUiManager>.instance.ShowScreen("lobby_screen", true);
        }

        public void OnTestDungeonButtonClicked()
        {
            if (eventOnTestDungeonButtonClicked != null)
            {
                eventOnTestDungeonButtonClicked();
            }

            StartCoroutine(CoTest());
        }

        public void OnDefenceMapButtonClicked()
        {
            ZNewGlob<ZUiManager>.instance.ShowScreen("defence_screen", null);
        }

        /// <summary>
        /// Searches the upgradable widgets first, then the room object widgets, and takes the first
        /// match on objectKey. Returns null if neither list has the key.
        /// </summary>
        public ZUiUpgradableObjectBaseWidget GetWidget(string upgradableObjectKey)
        {
            var widget = _upgradeWidgets.Find(x => x.objectKey == upgradableObjectKey);
            if (widget == null)
            {
                widget = _upgradeRoomObjectWidgets.Find(x => x.objectKey == upgradableObjectKey);
            }
            return widget;
        }

        /// <summary>
        /// The settings id goes to the popup as its context, which the popup casts to a string in
        /// its DoWillShow.
        /// </summary>
        private void OnUpgradeCompleted(FenriNo.AppLogic.Upgrade.Common.Settings.ZUpgradeSettings upgradeSettings)
        {
            ZNewGlob<ZSfxManager>.instance.Play("upgrade_in_completed");
            
            ZNewGlob<ZUiManager>.instance.ShowPopup(ZUiPopupKey.upgradePopup, upgradeSettings.id);
            _waitPopupHideCoroutine = StartCoroutine(CoWaitUpgradePopupHide(upgradeSettings));
        }

        /// <summary>
        /// A local flag set by the popup's eventDidHide ends the wait, and the handler is removed
        /// afterwards. The target object key then selects a monster type, and each of the two room
        /// widgets updates its matching group to the new grade. A room without that type is
        /// skipped.
        /// </summary>
        private IEnumerator CoWaitUpgradePopupHide(FenriNo.AppLogic.Upgrade.Common.Settings.ZUpgradeSettings upgradeSettings)
        {
            var popup = ZNewGlob<ZUiManager>.instance.GetPopup(ZUiPopupKey.upgradePopup);
            var upgradePopupController = popup.GetComponent<ZUiUpgradePopupController>();

            var hidden = false;
            ZUiBaseWidget.widgetEventHandler actionDidHide = (a, b) => { hidden = true; };
            upgradePopupController.eventDidHide += actionDidHide;
            
            // Checked once per frame until the popup reports that it has hidden.
            yield return new WaitWhile(() => !hidden);

            upgradePopupController.eventDidHide -= actionDidHide;
            
            if (_heroDungeonWidget != null)
            {
                var monsterType = ZRoomObjectTypes.GetTypeByKey(upgradeSettings.targetObjectKey);

                Array.ForEach(new[] { _heroDungeonWidget.firstRoomWidget, _heroDungeonWidget.secondRoomWidget }, widget =>
                {
                    var monsterGroup = widget.monstersGroups.Find(x => x.monsterType == monsterType);
                    if (monsterGroup != null)
                    {
                        monsterGroup.UpdateLevel(upgradeSettings.grade, _aspectAction, _updateLevelAction);
                    }
                });
            }

            yield return null;
        }
        
        /// <summary>
        /// Gameplay starts only if the test dungeon answer reports success, using the game mode
        /// settings from that answer.
        /// </summary>
        IEnumerator CoTest()
        {
            var jobTestDungeon = new ZJobTestDungeon();
            yield return ZMonoBehaviourExtJob.ScheduleAndWaitJob(this, jobTestDungeon);

            if (jobTestDungeon.ans.isSuccessful)
            {
                var jobGameStart = new ZJobGameStart(jobTestDungeon.ans.gameplayModeSettings, 0);
                jobGameStart.Schedule();
            }
        }
    }
}
