/*
 * Level widget variant that adds a boss object on top of the normal level behaviour. ShowBoss and
 * HideBoss only toggle that object; stars, button and title stay with the base class.
 */
using UnityEngine;
using UnityEngine.UI;
using FenriNo.AppLogic.Pve.Common.Settings;
using FenriNo.AppLogic.Pve.Server.Profile;
using FenriNo.AppLogic.Settings.Common;
using FenriNo.Common.Managers;
using FenriNo.Menu.Jobs;
using FenriNo.Menu.Utils;
using JalriNor;
using JalriNor.Localization;
using JalriNor.Skeleton;

namespace FenriNo.AppLogic.Pve.Client.Ui
{
    public class ZUiPveLevelBossWidget : ZUiPveLevelWidget
    {
        [SerializeField] private GameObject _bossGameObject;

        public void ShowBoss()
        {
            _bossGameObject.SetActive(true);
        }

        public void HideBoss()
        {
            _bossGameObject.SetActive(false);
        }
    }
}
