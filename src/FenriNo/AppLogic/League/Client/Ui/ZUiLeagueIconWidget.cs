/*
 * Shows only the icon child that matches a given league type and hides all the others.
 */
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
    public class ZUiLeagueIconWidget : ZUiBaseWidget
    {
        [SerializeField]
        private List<ZUiLeagueIconContentWidget> _leagueIcons;
        /// <summary>
        /// If no entry in _leagueIcons has the given type, every icon ends up hidden. If several
        /// entries share that type, all of them stay visible.
        /// </summary>
        public void SetLeagueType(ZLeagueSettings.Type type)
        {
            foreach (ZUiLeagueIconContentWidget widget in _leagueIcons)
            {
                widget.gameObject.SetActive(widget.leagueType == type);
            }
        }
    }
}
