/*
 * Popup that blurs the lobby behind it while it is open. Blur is switched on for the lobby
 * background frame, the lobby HUD frame and the current screen before the popup shows, and
 * switched off for the same three before it hides.
 */
#region ns

using UnityEngine;
using UnityEngine.UI;
using FenriNo.AppLogic.Chest.Common.Reward;
using FenriNo.AppLogic.Consumables.Common.Reward;
using FenriNo.AppLogic.Reward.Common.Settings;
using FenriNo.Menu.Common;
using FenriNo.Menu.Effects;
using JalriNor.Global;
using FenriNo.Menu;
using FenriNo.AppLogic.League.Client.Ui;

#endregion
namespace FenriNo.AppLogic.League.Client.Ui
{
    public class ZUiLeagueKingsPopupController : JalriNor.Global.ZUiBaseWidget
    {

        #region general overrides

        protected override void DoWillShow(object context)
        {
            ZBlurManager.instance.EnableBlur(new ZUiBaseWidget[] {ZUiManager.instance.GetFrame(ZUiFrameKey.lobbyBackgroundFrame)});
            ZBlurManager.instance.EnableBlur(new ZUiBaseWidget[] { ZUiManager.instance.GetFrame(ZUiFrameKey.lobbyHudFrame) });
            ZBlurManager.instance.EnableBlur(new ZUiBaseWidget[] { ZUiManager.instance.shownScreen });
        }

        /// <summary>
        /// ZUiManager.instance.shownScreen is looked up again here, not kept from the show step. If
        /// the shown screen changed while the popup was open, a different widget is unblurred than
        /// the one that was blurred.
        /// </summary>
        protected override void DoWillHide()
        {
            ZBlurManager.instance.DisableBlur(new ZUiBaseWidget[] { ZUiManager.instance.GetFrame(ZUiFrameKey.lobbyBackgroundFrame) });
            ZBlurManager.instance.DisableBlur(new ZUiBaseWidget[] { ZUiManager.instance.GetFrame(ZUiFrameKey.lobbyHudFrame) });
            ZBlurManager.instance.DisableBlur(new ZUiBaseWidget[] { ZUiManager.instance.shownScreen });
        }
        #endregion

        /// <summary>
        /// The popup is hidden by its string key, not by a ZUiPopupKey constant.
        /// </summary>
        public void OnCloseButtonClicked()
        {
            ZUiManager.instance.TryHidePopup("league_kings_popup");
        }
    }
}
