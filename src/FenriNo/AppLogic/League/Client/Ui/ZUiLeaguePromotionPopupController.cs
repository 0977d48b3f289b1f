/*
 * League promotion or demotion popup. ApplySettings fills the icon, title and message for the
 * league change. The popup blurs the lobby background and the current screen while open, and the
 * OK and back buttons both close it through its popup key.
 */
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
using I2.Loc;
#endregion
namespace FenriNo.AppLogic.League.Client.Ui
{
    public class ZUiLeaguePromotionPopupController : ZUiBaseWidget
    {
        [SerializeField]
        private ZUiLeagueIconWidget _leagueIcon;
        [SerializeField]
        private Localize _leagueMessageLocalize;
        [SerializeField]
        private Localize _leagueTitleLocalize;
        #region eventhandlers

        #region general overrides

        protected override void DoWillShow(object context)
        {
            ZBlurManager.instance.EnableBlur(new ZUiBaseWidget[] { ZUiManager.instance.GetFrame(ZUiFrameKey.lobbyBackgroundFrame) });
            ZBlurManager.instance.EnableBlur(new ZUiBaseWidget[] { ZUiManager.instance.shownScreen });
        }

        /// <summary>
        /// The current screen is looked up again here, so the widget unblurred is whichever screen
        /// is shown at hide time.
        /// </summary>
        protected override void DoWillHide()
        {
            ZBlurManager.instance.DisableBlur(new ZUiBaseWidget[] { ZUiManager.instance.GetFrame(ZUiFrameKey.lobbyBackgroundFrame) });
            ZBlurManager.instance.DisableBlur(new ZUiBaseWidget[] { ZUiManager.instance.shownScreen });
        }

        #endregion

        #region buttons

        public void OnOkClicked()
        {
            ClosePopup();
        }

        public void OnBackClicked()
        {
            ClosePopup();
        }

        #endregion

        #endregion

        #region public api

        #endregion

        #region private api
        /// <summary>
        /// Should be called to fill the popup before it is seen; nothing in this class calls it.
        /// </summary>
        public void ApplySettings(ZLeagueSettings.Type previousLeagueType, ZLeagueSettings.Type currentLeagueType)
        {
            _leagueIcon.SetLeagueType(currentLeagueType);
            string leagueName = ZLeagueTextKeys.GetLeagueName(currentLeagueType);
            _leagueIcon.SetLeagueType(currentLeagueType);

            // The change is measured by the difference between the enum values. Previous 2 and
            // current 3 give 1, which is a promotion. Zero or a negative value selects the
            // demotion texts.
            int leageDeff = (int)currentLeagueType - (int)previousLeagueType;
            bool leagueUp = leageDeff > 0;

            _leagueMessageLocalize.Term = leagueUp ? 
                "league_promotion_popup_text" : "league_demotion_popup_text";

            // The message's Localize object must also carry a LocalizationParamsManager, which
            // fills its league_name parameter with the localized name.
            _leagueMessageLocalize.GetComponent<LocalizationParamsManager>().SetParameterValue("league_name", leagueName);

            _leagueTitleLocalize.Term = leagueUp ?
                "league_promotion_popup_header" : "league_demotion_popup_header";
        }

        private void ClosePopup()
        {
            ZUiManager.instance.TryHidePopup(ZUiPopupKey.leaguePromotionPopup);
        }
        #endregion
    }
}
