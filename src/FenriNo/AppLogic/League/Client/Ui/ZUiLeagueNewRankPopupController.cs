/*
 * Rank-change popup. The show context must be a List<int> holding the old rank at index 0 and the
 * new rank at index 1. On show it blurs the lobby background and the current screen, sets the
 * league icon and character to the current league, and picks a random rank-up or rank-down phrase.
 * It then plays the scroll animation and hides itself after _popupLifetime seconds. Setup must run
 * before DoDidShow, because the phrase table is built there.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using I2.Loc;


#region ns

using UnityEngine;
using UnityEngine.UI;
using FenriNo.AppLogic.Chest.Common.Reward;
using FenriNo.AppLogic.Consumables.Common.Reward;
using FenriNo.AppLogic.League.Client.Localization;
using FenriNo.AppLogic.League.Common.Settings;
using FenriNo.AppLogic.Reward.Common.Settings;
using FenriNo.Menu.Common;
using FenriNo.Menu.Effects;
using JalriNor.Global;
#endregion
namespace FenriNo.AppLogic.League.Client.Ui
{
    public class ZUiLeagueNewRankPopupController : ZUiBaseWidget
    {
        [SerializeField]
        private float _popupLifetime = 3.0f;
        [SerializeField]
        private ZUiNewRankScrollWidget _leagueScrollView;
        [SerializeField]
        private ZUiLeagueIconWidget _leagueIconWidget;
        [SerializeField]
        private ZUiLeagueIconWidget _leagueCharacterWidget;
        [SerializeField]
        private Localize _textCharacterLocalize;

        /// <summary>
        /// Holds the widgets blurred in DoWillShow so that DoDidHide unblurs the same widgets, even
        /// if the shown screen changes in between.
        /// </summary>
        private List<ZUiBaseWidget> _blurredWidgets = new List<ZUiBaseWidget>();

        private List<int> _ranks;
        /// <summary>
        /// The key is true for rank-up phrases and false for rank-down phrases.
        /// </summary>
        private Dictionary<bool, List<string>> _characterMessages;

        #region general overrides
        public override void Setup()
        {
            List<string> rankUpMessages = new List<string>()
            {
                "league_phrase_rank_up_1",
                "league_phrase_rank_up_2",
                "league_phrase_rank_up_3",
                "league_phrase_rank_up_4",
                "league_phrase_rank_up_5",
            };

            List<string> rankDownMessages = new List<string>()
            {
                "league_phrase_rank_down_1",
                "league_phrase_rank_down_2",
                "league_phrase_rank_down_3",
                "league_phrase_rank_down_4",
                "league_phrase_rank_down_5",
            };

            _characterMessages = new Dictionary<bool, List<string>>()
            {
                {true, rankUpMessages},
                {false, rankDownMessages}
            };
        }

        protected override void DoWillShow(object context)
        {
            _blurredWidgets.AddRange(new[] {ZUiManager.instance.GetFrame(ZUiFrameKey.lobbyBackgroundFrame),
            ZUiManager.instance.shownScreen});

            Array.ForEach(_blurredWidgets.ToArray(), (widget) =>
            {
                ZBlurManager.instance.EnableBlur(widget);
            });

            // A context that is not a List<int> throws InvalidCastException here. A list with
            // fewer than two entries fails later in DoDidShow.
            _ranks = (List<int>)context;
        }

        protected override void DoDidShow(object context)
        {
            ZLeagueSettings.Type currentType = (ZLeagueSettings.Type)ZLeagueManager.instance.leagueData.currentLeagueSettings.id;
            _leagueIconWidget.SetLeagueType(currentType);
            _leagueCharacterWidget.SetLeagueType(currentType);

            // Index 0 is the old rank and index 1 is the new rank, the same order that
            // CoShowAnimation passes on.
            SetCharacterPhrase(_ranks[0], _ranks[1]);

            StartCoroutine(CoShowAnimation());
        }

        protected override void DoDidHide()
        {
            Array.ForEach(_blurredWidgets.ToArray(), (widget) =>
            {
                ZBlurManager.instance.DisableBlur(widget);
            });

            // Clearing the list keeps the next show from adding widgets a second time and blurring
            // them twice.
            _blurredWidgets.Clear();
        }
        #endregion

        private void SetCharacterPhrase(int rankOld, int rankNew)
        {
            // A smaller rank number counts as higher. Old rank 5 and new rank 3 give isUp true, so
            // a rank-up phrase is chosen. Equal ranks give false, so a rank-down phrase is chosen.
            bool isUp = rankNew < rankOld;
            List<string> messages = _characterMessages[isUp];

            // The integer overload of Random.Range excludes its upper bound, so with five phrases
            // the index is 0 to 4.
            int messageIndex = UnityEngine.Random.Range(0, messages.Count);

            _textCharacterLocalize.Term = messages[messageIndex];
        }

        private IEnumerator CoShowAnimation()
        {
            // Waits one frame before the scroll animation starts.
            yield return null;
            _leagueScrollView.StartAnimationNewRank(_ranks[0], _ranks[1], _popupLifetime);

            yield return new WaitForSeconds(_popupLifetime);

            ZUiManager.instance.TryHidePopup(ZUiPopupKey.leagueNewRankPopup);
        }
    }
}
