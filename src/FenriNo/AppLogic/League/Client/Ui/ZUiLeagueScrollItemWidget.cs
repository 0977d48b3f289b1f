/*
 * Shows one user in the league rating list: position, level, name, online label and rating. The
 * colours and background depend on whether the user is a bot.
 */
using System;
using FenriNo.AppLogic.League.Common.Settings;

using UnityEngine;
using UnityEngine.UI;
using FenriNo.Menu.Utils;
using JalriNor.Global;
using JalriNor.Skeleton;
using JalriNor.Logic.Actions;
using FenriNo.AppLogic.Profile.Common;
using FenriNo.Gameplay.Common;
using JalriNor.Localization;

namespace FenriNo.AppLogic.League.Client.Ui
{
    public class ZUiLeagueScrollItemWidget : ZUiBaseWidget
    {
        [SerializeField] private Text _textPlayerNumber;
        /// <summary>
        /// Exposes the position text directly; Setup overwrites it.
        /// </summary>
        public string textPlayerNumber {
            get { return _textPlayerNumber.text; }
            set { _textPlayerNumber.text = value; }
        }

        [SerializeField] private Text _textPlayerLevel;
        [SerializeField] private Text _textPlayerName;
        [SerializeField] private Text _textNetworkStatus;
        [SerializeField] private Text _textPlayerRank;

        [SerializeField] private Color _colorPlayerCurrent;
        [SerializeField] private Color _colorPlayerOther;
        [SerializeField] private Image _imageBack;

        [SerializeField] private GameObject _backgroundHero;
        [SerializeField] private GameObject _backgroundOpponent;

        [SerializeField] private Color _colorPlayerNameCurrent;
        [SerializeField] private Color _coloroOpponentNameCurrent;
        
        private Color _selectionColor = new Color(12f, 163f, 12f);

        public void Setup(ZLeagueUserSettings userSettings)
        {
            // The position is printed with a trailing dot, so 5 becomes "5.".
            _textPlayerNumber.text = string.Format("{0}.", userSettings.position);
            _textPlayerLevel.text = userSettings.level.ToString();
            _textPlayerName.text = userSettings.name;
            // Offline users get an empty label rather than hidden text.
            _textNetworkStatus.text = userSettings.isOnline ? ZLocalization.String("league_screen_online_text") : "";
            _textPlayerRank.text = userSettings.rating.ToString();

            // Bots get the opponent background and colours. Any non-bot row, which the list screen
            // treats as the player, gets the hero set. Only the number and rating text colours
            // change, and the name keeps its own colour.
            if (userSettings.isBot)
            {
                _imageBack.color = _colorPlayerOther;
                _backgroundHero.SetActive(false);
                _backgroundOpponent.SetActive(true);

                _textPlayerNumber.color = _coloroOpponentNameCurrent;
                _textPlayerRank.color = _coloroOpponentNameCurrent;
            }
            else
            {
                _imageBack.color = _colorPlayerCurrent;
                _backgroundHero.SetActive(true);
                _backgroundOpponent.SetActive(false);

                _textPlayerNumber.color = _colorPlayerNameCurrent;
                _textPlayerRank.color = _colorPlayerNameCurrent;
            }
        }
    }
}
