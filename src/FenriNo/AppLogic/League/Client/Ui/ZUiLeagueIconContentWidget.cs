/*
 * Widget that carries a league type set in the Unity inspector and exposes it read-only through
 * leagueType.
 */
using System;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using FenriNo.AppLogic.League.Common.Settings;
using JalriNor.Global;
using JalriNor.Skeleton;

namespace FenriNo.AppLogic.League.Client.Ui
{
    public class ZUiLeagueIconContentWidget : ZUiBaseWidget
    {
        [SerializeField]
        ZLeagueSettings.Type _leagueType;
        public ZLeagueSettings.Type leagueType { get { return _leagueType; } }
    }
}
