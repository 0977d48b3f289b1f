/*
 * Header row of the rating list: on top of the base reward setup, its optional league icon shows
 * the league that follows the current one.
 */
using System;
using FenriNo.AppLogic.League.Client.Localization;
using FenriNo.AppLogic.League.Common.Settings;
using FenriNo.AppLogic.League.Common.Settings.Ext;
using FenriNo.AppLogic.Reward.Common.Settings;

using UnityEngine;
using UnityEngine.UI;
using FenriNo.Menu.Utils;
using JalriNor.Logic.Actions;
using JalriNor.Localization;

namespace FenriNo.AppLogic.League.Client.Ui
{
    public class ZUiLeagueScrollHeaderWidget : ZUiLeagueScrollHeaderBaseWidget
    {
        [SerializeField] private ZUiLeagueIconWidget _leagueWidget;

        protected override void DoSetup(ZLeagueSettings currentLeagueSettings, int leagueId, TimeSpan timeLeft, ZRewardBaseSettings[] rewards)
        {
            // currentLeagueSettings must not be null when the icon is assigned. Its id is cast to
            // the league type and NextLeague of it is shown; leagueId is not used.
            if (_leagueWidget != null)
                _leagueWidget.SetLeagueType(((ZLeagueSettings.Type)currentLeagueSettings.id).NextLeague());

        }
    }
}
