/*
 * Drives the in-game HUD. Before it shows, it fills the health, gold, chart and power-up widgets
 * from the dungeon settings and the managers, and it subscribes to the power-up widgets; after it
 * hides, it unsubscribes and stops the background sound. SetGameplayMode picks a per-mode lambda
 * from a table built in Awake that toggles widget visibility, so Awake must run before any call to
 * it. The back button starts a coroutine that locks the controls, blurs the screen and asks for
 * confirmation before publishing a game interrupt on the gameplay bus. A power-up press locks the
 * other power-ups and the main game input until release, then runs the matching use job and
 * unlocks them.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using FenriNo.AppLogic.Consumables.Client;
using FenriNo.AppLogic.Consumables.Common.Settings;
using FenriNo.AppLogic.Dungeon.Client;
using FenriNo.Common.Managers;
using FenriNo.Common.Messaging;
using FenriNo.Gameplay.Common.Commands;
using FenriNo.Gameplay.Job;
using FenriNo.Gameplay.View.Hero;
using FenriNo.Menu.Effects;
using FenriNo.Menu.Jobs;
using FenriNo.Menu.Utils;
using FenriNo.Menu.Widgets;
using FenriNo.Menu.Widgets.Hud;
using FenriNo.Settings.Ext.Gameplay.Dungeon;
using FenriNo.Settings.Gameplay;
using JalriNor.Global;
using JalriNor.Input;
using JalriNor.Input.Enum;
using JalriNor.Skeleton;
using FenriNo.AppLogic.Settings.Common;
using FenriNo.Settings.Dungeon;
using JalriNor;
using FenriNo.Menu;
using FenriNo.Menu.Common;
using ZJobGpPowerUpUse = FenriNo.Common.Jobs.PowerUp.ZJobGpPowerUpUse;
using ZSettingsKey = FenriNo.AppLogic.Settings.Common.ZSettingsKey;

namespace FenriNo.Menu.Frames
{
    public class ZUiGameplayHudFrameController : ZUiBaseWidget
    {
        /// <summary>
        /// Raised by OnBackButtonClicked before the exit confirmation starts, whatever the user
        /// then answers.
        /// </summary>
        public event Action eventBackButtonClicked;

        [SerializeField] private ZUiHealthWidget _healthWidget;

        [SerializeField] private ZUiGoldWidget _goldWidget;

        [SerializeField] private ZUiChartWidget _chartWidget;

        /// <summary>
        /// Every widget in this list is subscribed on show and unsubscribed on hide, and the exit
        /// and power-up coroutines lock and unlock them as a group.
        /// </summary>
        [SerializeField] private List<ZUiPowerUpWidget> _powerUpWidgets;

        [SerializeField] private ZButton _backButton;

        /// <summary>
        /// Re-measured after top-panel widgets change visibility so the group recomputes its
        /// horizontal layout.
        /// </summary>
        [SerializeField] private HorizontalLayoutGroup _topPanelLayoutGroup;

        public ZButton backButton
        {
            get { return _backButton; }
        }

        /// <summary>
        /// Per-mode visibility setup for the HUD, keyed by gameplay mode; filled in Awake and read
        /// by SetGameplayMode. Delegating entries look their target up when invoked, so a change to
        /// the Raide entry also changes every mode that delegates to it.
        /// </summary>
        private Dictionary<ZGameplayModeType, Action> _modeModifiers;

        public IEnumerable<ZUiPowerUpWidget> powerUpWidgets
        {
            get { return _powerUpWidgets; }
        }

        /// <summary>
        /// Holds the last hammer use job so a cancel from the hammer widget can stop it; only the
        /// hammer branch of CoPowerUpUsed assigns it.
        /// </summary>
        private ZJobGpPowerUpUse _job;
        /// <summary>
        /// Last mode passed to SetGameplayMode; CoExit reads it to choose the test-mode leave text.
        /// </summary>
        private ZGameplayModeType _type;

        #region UnityMethods

        private void Awake()
        {
            _modeModifiers = new Dictionary<ZGameplayModeType, Action>()
            {
                {
                    ZGameplayModeType.Test, () =>
                    {
                        _healthWidget.isVisible = true;
                        _healthWidget.shieldWidget.isVisible = false;
                        _goldWidget.isVisible = false;
                        _chartWidget.isVisible = false;
                        SetStarVisible(true);
                    }
                },

                {
                    ZGameplayModeType.TutorialColorSelected, () =>
                    {
                        _healthWidget.isVisible = true;
                        _healthWidget.shieldWidget.isVisible = false;
                        _goldWidget.isVisible = false;
                        _chartWidget.isVisible = false;
                        SetStarVisible(false);
                    }
                },

                {
                    ZGameplayModeType.Raide, () =>
                    {
                        _healthWidget.isVisible = true;
                        _healthWidget.shieldWidget.isVisible = true;
                        _goldWidget.isVisible = true;
                        _chartWidget.isVisible = true;
                        SetStarVisible(true);
                    }
                },

                {
                    ZGameplayModeType.DungeonHell, () =>
                    {
                        // Looks up the Raide entry at call time, so hell dungeons show shield,
                        // gold, chart and stars.
                        _modeModifiers[ZGameplayModeType.Raide].Invoke();
                    }
                },

                {
                    ZGameplayModeType.DungeonSimple, () =>
                    {
                        // Same as Raide except that shield and gold are hidden.
                        _healthWidget.isVisible = true;
                        _healthWidget.shieldWidget.isVisible = false;
                        _goldWidget.isVisible = false;
                        _chartWidget.isVisible = true;
                        SetStarVisible(true);
                    }
                },

                {
                    ZGameplayModeType.TutorialColorSelectedMeteo, () =>
                    {
                        _healthWidget.isVisible = true;
                        _healthWidget.shieldWidget.isVisible = false;
                        _goldWidget.isVisible = false;
                        _chartWidget.isVisible = false;
                        SetStarVisible(true);
                    }
                },

                // The modes the runs are started in: the tutorial's run in the tutorial's layout
                // (its step sets that layout before the run starts), the other fights in the raid's.
                { ZGameplayModeType.Tutorial, () => _modeModifiers[ZGameplayModeType.TutorialColorSelected].Invoke() },
                { ZGameplayModeType.Revenge, () => _modeModifiers[ZGameplayModeType.Raide].Invoke() },
                { ZGameplayModeType.Retrive, () => _modeModifiers[ZGameplayModeType.Raide].Invoke() },
                { ZGameplayModeType.Pve, () => _modeModifiers[ZGameplayModeType.Raide].Invoke() },
            };
        }

        #endregion

        #region Frame overrides

        protected override void DoWillShow(object context)
        {
            // A null context is accepted and gives zero gold; a context of another type throws
            // InvalidCastException.
            var setting = (ZDungeonSettings)context;
            // Star settings always come from the DungeonDefault key, whatever mode SetGameplayMode
            // chose.
            var starsSettings =
                ZSettingsManager.instance.GetSettings<ZStarsSettings>(
                    ZSettingsKey.For<ZStarsSettings>(ZGameplayModeType.DungeonDefault.ToString()));
            _healthWidget.SetSettings(starsSettings, ZHeroViewController.current.settings.health.value);
            _goldWidget.value = setting == null ? 0f : setting.GetGold();
            // The chart value is the fourth orbProbability entry times the profile's base orb
            // probability; for example, 0.2 and 0.5 give 0.1.
            _chartWidget.value = starsSettings.orbProbability[3] * ZDungeonManager.instance.profileDataDungeon.baseOrbProbability.probability;

            // Each subscription here is undone in DoDidHide; keep both sets of handlers identical,
            // or handlers pile up across shows.
            Array.ForEach(_powerUpWidgets.ToArray(), powerUpWidget =>
            {
                powerUpWidget.value = ZConsumablesManager.instance.GetPowerUpCount(powerUpWidget.powerUpType);
                powerUpWidget.clickStarted += OnPowerUpClickStarted;
                powerUpWidget.clickEnded += OnPowerUpClickEnded;
                powerUpWidget.canceled += OnCancelPowerUpClicked;
            });

            ZBlurManager.instance.TryDisableBlur();
        }

        protected override void DoDidShow(object context)
        {
            // Controls become interactive only once the show has finished.
            backButton.interactable = true;
            Array.ForEach(powerUpWidgets.ToArray(), powerUpWidget => { powerUpWidget.isInteractable = true; });
        }

        protected override void DoDidHide()
        {
            Array.ForEach(_powerUpWidgets.ToArray(), powerUpWidget =>
            {
                powerUpWidget.clickStarted -= OnPowerUpClickStarted;
                powerUpWidget.clickEnded -= OnPowerUpClickEnded;
                powerUpWidget.canceled -= OnCancelPowerUpClicked;
            });

            ZSfxManager.instance.Stop("gameplay_background");
        }

        #endregion

        #region Frame methods

        /// <summary>
        /// Stores the mode for CoExit and applies its visibility entry; a mode with no entry makes
        /// the dictionary throw KeyNotFoundException.
        /// </summary>
        public void SetGameplayMode(ZGameplayModeType type)
        {
            _type = type;
            _modeModifiers[type].Invoke();
        }

        /// <summary>
        /// Toggles every star widget of the health widget; the mode entries call it.
        /// </summary>
        public void SetStarVisible(bool isStarVisible)
        {
            foreach (var starВidget in _healthWidget.starWidgets)
            {
                starВidget.isVisible = isStarVisible;
            }
        }

        #endregion

        #region Callbacks

        /// <summary>
        /// Listeners run first, then the confirmation coroutine starts on this component.
        /// </summary>
        public void OnBackButtonClicked()
        {
            if (this.eventBackButtonClicked != null)
            {
                this.eventBackButtonClicked();
            }

            StartCoroutine(CoExit());
        }

        public void HideBottomPanel()
        {
            foreach (var powerUpWidget in _powerUpWidgets)
            {
                powerUpWidget.isVisible = false;
                powerUpWidget.isInteractable = false;
            }
            _backButton.gameObject.SetActive(false);
            _backButton.interactable = false;
        }

        public void ShowBottomPanel()
        {
            foreach (var powerUpWidget in _powerUpWidgets)
            {
                powerUpWidget.isVisible = true;
                powerUpWidget.isInteractable = true;
            }
            _backButton.gameObject.SetActive(true);
            _backButton.interactable = true;
        }

        public void HideTopPanel()
        {
            _healthWidget.isVisible = false;
            _chartWidget.isVisible = false;
            _goldWidget.isVisible = false;
            // Forces the group to re-measure its children after the visibility changes above.
            _topPanelLayoutGroup.CalculateLayoutInputHorizontal();
        }

        public void ShowTopPanel()
        {
            _healthWidget.isVisible = true;
            _chartWidget.isVisible = true;
            _goldWidget.isVisible = true;
            _topPanelLayoutGroup.CalculateLayoutInputHorizontal();
        }

        public void ShowHealthWidget()
        {
            _healthWidget.isVisible = true;
            _topPanelLayoutGroup.CalculateLayoutInputHorizontal();
        }

        #endregion

        #region Gameplay / Frame data

        /// <summary>
        /// Locks the back button and whichever power-ups were interactive, blurs the screen and the
        /// HUD, turns off the main game input layer if it was on, and waits for an OkCancel message
        /// box. Ok publishes ZGpCmdGameInterrupt and leaves the controls locked; any other result,
        /// including the Cancel that a forced fetch returns, restores exactly what was locked.
        /// </summary>
        private IEnumerator CoExit()
        {
            backButton.interactable = false;
            // Snapshot taken so that a Cancel re-enables only the widgets that were interactive
            // before the prompt.
            var interactableWidgets = _powerUpWidgets.Where(x => x.isInteractable).ToArray();
            Array.ForEach(interactableWidgets, x => x.isInteractable = false);

            ZBlurManager.instance.EnableBlur(ZUiManager.instance.GetScreen("game_screen"));
            ZBlurManager.instance.EnableBlur(ZUiManager.instance.GetFrame(ZUiFrameKey.gameHudFrame));

            // Records whether this coroutine turned the layer off, so a Cancel does not enable a
            // layer that was already disabled.
            var isDisableLayer = false;
            if (ZInputManager.instance.IsEnabledLayer(ZInputLayer.mainGame))
            {
                ZInputManager.instance.DisableLayer(ZInputLayer.mainGame);
                isDisableLayer = true;
            }

            var leaveMessage = "";
            if (this._type == ZGameplayModeType.Test)
            {
                leaveMessage = "leave_dungeon_test_mode_text";
            }
            else
            {
                leaveMessage = "leave_dungeon_text";
            }

            var job = new ZJobShowMessageBox(leaveMessage, "leave_dungeon_header",
                ZMessageBoxButtons.OkCancel);
            yield return this.ScheduleAndWaitJob(job, null, null);

            if (job.ans.dialogResult == ZDialogResult.Ok)
            {
                var cmd = new ZGpCmdGameInterrupt();
                ZCommandBus.GetBus("gameplay").Publish(cmd);
            }
            else
            {
                backButton.interactable = true;
                Array.ForEach(interactableWidgets, x => x.isInteractable = true);
                if (isDisableLayer)
                {
                    ZInputManager.instance.EnableLayer(ZInputLayer.mainGame);
                }
            }

            // Blur is removed in reverse order on both branches.
            ZBlurManager.instance.DisableBlur(ZUiManager.instance.GetFrame(ZUiFrameKey.gameHudFrame));
            ZBlurManager.instance.DisableBlur(ZUiManager.instance.GetScreen("game_screen"));
        }

        /// <summary>
        /// Cancels the stored hammer job only when the canceled widget is the hammer and that job
        /// has not been fetched yet.
        /// </summary>
        private void OnCancelPowerUpClicked(ZUiPowerUpWidget powerUpWidget)
        {
            if (powerUpWidget.powerUpType == ZGpPowerUpType.Hammer &&
                this._job != null &&
                this._job.isFetched == false)
            {
                ((ZJobGpPowerUpHammerUse)_job).CancelJob();
            }
        }

        private void OnPowerUpClickStarted(ZUiPowerUpWidget powerUpWidget)
        {
            StartCoroutine(CoPowerUpUsed(powerUpWidget));
        }

        /// <summary>
        /// Set by the release handler and polled by CoPowerUpUsed; it is one flag for all widgets,
        /// so a release reported by any widget ends the wait.
        /// </summary>
        private bool _powerUpClickEnd = false;

        private void OnPowerUpClickEnded(ZUiPowerUpWidget powerUpWidget)
        {
            _powerUpClickEnd = true;
        }

        /// <summary>
        /// Runs once per press: it clears the release flag, disables the main game input, and locks
        /// every other interactive power-up until release. Hammer and blizzard then start their use
        /// job and wait for it; other types go straight to unlocking. Input is re-enabled at the
        /// end whether or not it was on before the press.
        /// </summary>
        private IEnumerator CoPowerUpUsed(ZUiPowerUpWidget powerUpWidget)
        {
            _powerUpClickEnd = false;
            ZInputManager.instance.DisableLayer(ZInputLayer.mainGame);

            // Only the widgets interactive at the press are locked and later unlocked; the pressed
            // widget is left as it was.
            var interactableWidgets = _powerUpWidgets.Where(x => x.isInteractable).ToArray();
            Array.ForEach(interactableWidgets, x =>
            {
                if (x != powerUpWidget)
                {
                    x.isInteractable = false;
                }
            });

            yield return new WaitWhile(() => _powerUpClickEnd == false);

            ZJobGpPowerUpUse job = null;

            switch (powerUpWidget.powerUpType)
            {
                case ZGpPowerUpType.Hammer:
                    job = new ZJobGpPowerUpHammerUse();
                    this._job = (ZJobGpPowerUpHammerUse)job;
                    break;
                case ZGpPowerUpType.Blizzard:
                    job = new ZJobGpPowerUpBlizzardUse();
                    break;
                default:
                    break;
            }

            if (job != null)
            {
                yield return this.ScheduleAndWaitJob(job, null, null);
            }

            Array.ForEach(interactableWidgets, x =>
            {
                if (x != powerUpWidget)
                {
                    x.isInteractable = true;
                }
            });

            ZInputManager.instance.EnableLayer(ZInputLayer.mainGame);

            // Cleared again so the flag stays false between presses.
            _powerUpClickEnd = false;
        }

        #endregion

    }
}
