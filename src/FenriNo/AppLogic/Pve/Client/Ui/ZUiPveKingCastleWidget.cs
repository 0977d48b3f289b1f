/*
 * Castle widget that passes level settings on to its embedded boss level widget and exposes that
 * widget, so callers reach the boss display through the castle.
 */
using UnityEngine;
using UnityEngine.UI;
using FenriNo.AppLogic.Pve.Common.Settings;
using FenriNo.AppLogic.Settings.Common;
using FenriNo.Menu.Widgets;
using JalriNor.Global;
using JalriNor.Skeleton;

namespace FenriNo.AppLogic.Pve.Client.Ui
{
    public class ZUiPveKingCastleWidget : ZUiBaseWidget
    {
        [SerializeField] private ZUiPveLevelBossWidget _bossWidget;

        public ZUiPveLevelBossWidget bossWidget
        {
            get { return _bossWidget; }
        }

        public void Setup(ZPveLevelSettings levelSettings)
        {
            _bossWidget.Setup(levelSettings);
        }
    }
}
