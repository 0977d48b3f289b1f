/*
 * Shows the player's league on a lobby button: the league icon, the rank number, and a promotion
 * or demotion arrow. League data arrives through Handle, which sets the icon and either the
 * position or "-" when the league is locked. Arrow state comes from
 * ZLeagueManager.lastPositionChanges, compared against a local copy so the arrows only change when
 * the manager's pair differs from the last pair this widget saw. When the lobby screen shows, the
 * widget subscribes to the manager's leaguePositionChanged event, hides both arrows, starts a
 * looping effect and refreshes the arrows. On hide it undoes the subscription and stops the loop.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using FenriNo.AppLogic.League.Common.Profile;
using FenriNo.AppLogic.League.Common.Settings;
using FenriNo.AppLogic.Settings.Common;
using FenriNo.Common.Managers;
using FenriNo.Common.Messaging;
using FenriNo.Menu.Effects;
using FenriNo.Menu.Jobs;
using FenriNo.Menu.Utils;
using FenriNo.Skeleton.Events;
using JalriNor.Global;
using JalriNor.Localization;
using JalriNor.Logic.Actions;
using JalriNor.Skeleton;

namespace FenriNo.AppLogic.League.Client.Ui
{
    public class ZUiLeagueButtonWidget : ZUiBaseWidget,
        ZIEventHandler<ZProfileEventLeagueUpdated>
    {
        private int _position;

        [SerializeField]
        private Text _leagueNumberText = null;
        [SerializeField]
        ZUiLeagueIconWidget _serializedFieldIcon = null;
        [SerializeField]
        GameObject _goPromotionIcon = null;
        [SerializeField]
        GameObject _goDemotionIcon = null;
        [SerializeField]
        bool _isLobbyScreen = false;

        /// <summary>
        /// Last [new, previous] pair this widget acted on. It starts as {0, 0}, so a manager pair
        /// that is still {0, 0} counts as unchanged and leaves both arrows as they are.
        /// </summary>
        int[] _cachedLastPostionChanges = new int[2];

        #region IZiEventHandler

        public void Handle(ZProfileEventLeagueUpdated message)
        {
            UpdateLeagueData(message);
        }

        #endregion

        [SerializeField]
        ZAspectAction _aspectAction = null;

        [SerializeField]
        ZAction _actionPlayEffect = null;

        Coroutine _coroutine = null;

        /// <summary>
        /// Loops with no exit condition: each pass plays the effect through the aspect action and
        /// waits for it to finish. The loop ends only when OnLobbyScreenWillHide stops the stored
        /// coroutine.
        /// </summary>
        IEnumerator CoPlayAction()
        {
            while (true)
            {
                var action = _aspectAction.PlayAction(_actionPlayEffect);
                yield return this.WaitAction(action);
            }
        }

        private void OnLobbyScreenDidShow(ZUiBaseWidget sender, object context)
        {
            ZLeagueManager.instance.leaguePositionChanged += OnPositionChanged;

            // Arrows are hidden on every show. Because the cached pair survives between shows, an
            // unchanged pair leaves them hidden on later shows.
            if (_goDemotionIcon != null)
                _goDemotionIcon.SetActive(false);

            if (_goPromotionIcon != null)
                _goPromotionIcon.SetActive(false);

            // The handle is kept so OnLobbyScreenWillHide can stop this loop.
            _coroutine = StartCoroutine(CoPlayAction());
            TryUpdateArrowIcons();
        }

        private void OnLobbyScreenWillHide(ZUiBaseWidget sender, object context)
        {
            ZLeagueManager.instance.leaguePositionChanged -= OnPositionChanged;

            if (_coroutine != null)
                StopCoroutine(_coroutine);
        }

        private void OnPositionChanged()
        {
            TryUpdateArrowIcons();
        }

        void UpdateLeagueData(ZProfileEventLeagueUpdated leagueData)
        {
            if (leagueData != null)
            {
                // Every non-bot entry overwrites _position and the text, so if several entries are
                // not bots, the last one wins.
                foreach (var userSettings in leagueData.leagueUserSettings)
                {
                    if (!userSettings.isBot)
                    {
                        _position = userSettings.position;
                        // The league id from the settings is cast directly to the enum, so ids
                        // must match the enum values.
                        _serializedFieldIcon.SetLeagueType((ZLeagueSettings.Type)leagueData.currentLeagueSettings.id);
                        if (leagueData.isLocked)
                        {
                            _leagueNumberText.text = "-";
                        }
                        else
                        {
                            _leagueNumberText.text = _position.ToString();
                        }
                    }
                }
                // Runs for any non-null update, even when no non-bot entry was found.
                TryUpdateArrowIcons();
            }
        }

        private void TryUpdateArrowIcons()
        {
            // Skipped while the manager reports a locked league. The manager also reports unlocked
            // when it has no data yet.
            if (!ZLeagueManager.instance.isLocked)
                if (!_cachedLastPostionChanges.SequenceEqual(ZLeagueManager.instance.lastPositionChanges))
                {
                    // A copy is needed because the manager writes into its own array in place.
                    // Holding the same array would make the next comparison always equal.
                    _cachedLastPostionChanges = (int[])ZLeagueManager.instance.lastPositionChanges.Clone();
                    // Index 0 is the new position and index 1 the previous one, matching the order
                    // the manager fills them.
                    UpdateLeagueProgress(ZLeagueManager.instance.lastPositionChanges[0], ZLeagueManager.instance.lastPositionChanges[1]);
                }
        }

        /// <summary>
        /// A lower position is a better rank. For example, new 3 and previous 5 shows the promotion
        /// arrow, new 5 and previous 3 shows demotion, and equal values hide both.
        /// </summary>
        private void UpdateLeagueProgress(int newPosition, int previousPosition)
        {
            if (_goDemotionIcon != null)
                _goDemotionIcon.SetActive(newPosition > previousPosition);

            if (_goPromotionIcon != null)
                _goPromotionIcon.SetActive(newPosition < previousPosition);
        }
    }
}
