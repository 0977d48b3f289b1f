/*
 * Drives one level node on the PvE map. Setup stores the level settings and UpdateView stores the
 * star count and last-played flag; both go through ApplySettings, which refreshes the king marker,
 * the star state and the localized title in that order. A click runs a coroutine that may first
 * show an opening dialog, then requests the level through ZJobGetPveLevel. It then either starts
 * the game or opens the break-in screen. The title follows language changes only while the widget
 * is shown.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using FenriNo.AppLogic.Pve.Common.Profile;
using FenriNo.AppLogic.Pve.Common.Settings;
using FenriNo.Common.Jobs;
using FenriNo.Common.Managers;
using FenriNo.Common.Messaging;
using FenriNo.Menu.Jobs;
using FenriNo.Menu.Utils;
using FenriNo.Menu.Widgets;
using JalriNor.Localization;
using JalriNor;
using JalriNor.Global;
using FenriNo.Gameplay.Job;
using FenriNo.Menu.Screens;
using FenriNo.AppLogic.Pve.Server.Profile;
using System.Collections.Generic;
using FenriNo.Common.Utils;
using FenriNo.AppLogic.Settings.Common;

namespace FenriNo.AppLogic.Pve.Client.Ui
{
    public class ZUiPveLevelWidget : ZUiInteractableWidget
    {
        [SerializeField] private ZButton _button;
        [SerializeField] private GameObject[] _goStars;
        [SerializeField] private GameObject _goLevelTitle;
        [SerializeField] private Text _textLevelName;
        [SerializeField] private GameObject _goKing;
        [SerializeField] private GameObject _goStarsBar;
        [SerializeField] private GameObject[] _goLevelStates;
        /// <summary>
        /// -2 shows the first level state with the button disabled; -1 through 2 show the second
        /// state and enable the button; 3 shows the third state. Starting at -2 makes a widget that
        /// was never updated show the first state.
        /// </summary>
        private int _starsCount = -2;
        private bool _isLastPlayed;
        private string _parentLocationId;
        private ZPveLevelSettings _settings;


        public int starsCount
        {
            get { return _starsCount; }
        }

        public ZPveLevelSettings settings
        {
            get { return _settings; }
        }

        protected override void DoSetInteraction(bool value)
        {
            _button.interactable = value;
        }

        protected override void DoWillShow(object context)
        {
            // Subscribed here and removed in DoDidHide, so hidden widgets do not react to language
            // changes.
            ZLocalization.eventLanguageChanged += OnLanguageChanged;
        }

        protected override void DoDidHide()
        {
            ZLocalization.eventLanguageChanged -= OnLanguageChanged;
        }

        public void Setup(ZPveLevelSettings settings)
        {
            _settings = settings;
            // Appends the level number to the GameObject name, e.g. "Level" becomes "Level_7"; -1
            // is used when settings is null.
            name = string.Format("{0}_{1}", name, _settings != null ? _settings.levelNo : -1);
            ApplySettings();
        }

        public void OnClick()
        {
            StartCoroutine(CoStarLevel());
        }

        public void UpdateView(int starsCount, bool isLastPlayed)
        {
            _starsCount = starsCount;
            _isLastPlayed = isLastPlayed;
            ApplySettings();
        }

        private void ApplySettings()
        {
            // SetStars runs after this, so its choice of title visibility wins over the hide done
            // here.
            SetIsLastPlayed(_isLastPlayed);

            SetStars(_starsCount);

            UpdateText();
        }

        private IEnumerator CoStarLevel()
        {
            // The opening dialog plays only for levels not opened by a key and only when one is
            // configured; the level request waits until it closes.
            if (!ZPveManager.instance.profileData.levelsOpenedByKeys.Contains(_settings.levelNo)
                && !string.IsNullOrEmpty(_settings.startDialog))
            {
                ZJobShowDialog jobShowDialog = new ZJobShowDialog(_settings.startDialog);
                yield return this.ScheduleAndWaitJob(jobShowDialog);
            }

            ZJobGetPveLevel job = new ZJobGetPveLevel(_settings.levelNo, ZPveManager.instance.profileData.levelsProgress);
            yield return this.ScheduleAndWaitJob(job);

            if (job.ans.isSuccessful)
            {
                ZSfxManager.instance.Play("btn_tap_battle");

                // Key-opened levels start directly. Others go to the break-in screen, which
                // receives the mode settings before it is shown.
                if (ZPveManager.instance.profileData.levelsOpenedByKeys.Contains(_settings.levelNo))
                {
                    ZJobGameStart jobGameStart = new ZJobGameStart(job.ans.gameplayModeSettings, 0);
                    jobGameStart.Schedule(null);
                }
                else
                {
                    ZUiBrakeInDungeonScreenController screen =
                        ZUiWidgetsUtility.GetScreenController<ZUiBrakeInDungeonScreenController>("brake_in_dungeon_screen");
                    screen.Setup(job.ans.gameplayModeSettings);
                    // Waits one frame between configuring the screen and showing it.
                    yield return null;

                    ZUiManager.instance.ShowScreen("brake_in_dungeon_screen", null);
                }
            }
        }

        private void SetStars(int stars)
        {   
            // Disabled first, so any value outside -1..2 leaves the button off.
            _button.interactable = false;
            _starsCount = stars;

            foreach (var widget in _goLevelStates)
            {
                widget.SetActive(false);
            }

            // Values below -2 or above 3 match no branch, so every state object stays hidden.
            if (_starsCount == -2)
            {
                _goLevelStates[0].SetActive(true);

                if (_goLevelTitle != null)
                {
                    _goLevelTitle.SetActive(false);
                }
            }

            if (_starsCount >= -1 && _starsCount < 3)
            {
                _button.interactable = true;

                if (_goLevelTitle != null)
                {
                    _goLevelTitle.SetActive(true);
                }

                _goLevelStates[1].SetActive(true);
            }

            if (_starsCount == 3)
            {
                if (_goLevelTitle != null)
                {
                    _goLevelTitle.SetActive(false);
                }

                _goLevelStates[2].SetActive(true);
            }
        }

        private void SetIsLastPlayed(bool isLastPlayed)
        {
            if (isLastPlayed)
            {
                _goKing.SetActive(true);
                return;
            }

            _goKing.SetActive(false);
            if (_goLevelTitle != null)
            {
                _goLevelTitle.SetActive(false);
            }
        }

        private void OnLanguageChanged(string obj)
        {
            UpdateText();
        }

        private void UpdateText()
        {
            if (_textLevelName != null)
            {
                // Localized prefix followed by the level number, e.g. "Level 4" when the key
                // resolves to "Level".
                _textLevelName.text = string.Format("{0} {1}", ZLocalization.String("pve_level_title"), _settings.levelNo);
            }
        }
    }
}
