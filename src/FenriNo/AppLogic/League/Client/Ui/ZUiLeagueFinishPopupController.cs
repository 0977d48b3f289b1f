/*
 * Drives the end-of-league popup. ApplySettings fills the league icons, reward header, orb count,
 * rank and league name. While the popup is visible, the lobby background frame and the current
 * screen are blurred, and a sound plays once it has appeared. Claim and back both hide the popup
 * and then send the same "league_reward_claim" event.
 */
using UnityEngine;
using UnityEngine.UI;
using FenriNo.AppLogic.League.Common.Settings;
using FenriNo.AppLogic.Reward.Common.Settings;
using FenriNo.AppLogic.Settings.Common;
using FenriNo.Common.Managers;
using FenriNo.Menu.Effects;
using FenriNo.Menu.Utils;
using JalriNor.Global;
using JalriNor.Localization;
using JalriNor.Skeleton;

namespace FenriNo.AppLogic.League.Client.Ui
{
    public class ZUiLeagueFinishPopupController : ZUiBaseWidget
    {
        [SerializeField]
        ZUiLeagueIconWidget[] _leagueIcons = null;
        [SerializeField]
        ZUiLeagueScrollHeaderWidget _leagueScrollHeaderWidget = null;
        [SerializeField]
        Text _orbNumber = null;
        [SerializeField]
        Text _rankNumber = null;
        [SerializeField]
        Text _leagueName = null;
        [SerializeField]
        ZButton _claimButton = null;

        /// <summary>
        /// Exposes the claim button so other code can reach it.
        /// </summary>
        public ZButton claimButton
        {
            get
            {
                return _claimButton;
            }
        }

        #region ZUiWidget Methods

        protected override void DoWillShow(object context)
        {
            // Blur is turned on for two targets here. DoWillHide turns it off for the same two,
            // but it reads shownScreen again at hide time.
            ZBlurManager.instance.EnableBlur(ZUiManager.instance.GetFrame(ZUiFrameKey.lobbyBackgroundFrame));

            ZBlurManager.instance.EnableBlur(ZUiManager.instance.shownScreen);
        }

        protected override void DoDidShow(object context)
        {
            ZSfxManager.instance.Play("league_finished");
        }

        protected override void DoWillHide()
        {
            ZBlurManager.instance.DisableBlur(ZUiManager.instance.GetFrame(ZUiFrameKey.lobbyBackgroundFrame));

            ZBlurManager.instance.DisableBlur(ZUiManager.instance.shownScreen);
        }

        #endregion ZUiWidget Methods

        #region Handlers

        /// <summary>
        /// Claim does nothing beyond closing; any reward handling is left to listeners of the event
        /// sent in ClosePopup.
        /// </summary>
        public void OnClaimClicked()
        {
            ClosePopup();
        }

        public void OnBackClicked()
        {
            ClosePopup();
        }

        #endregion Handlers

        #region Functions for the shared controller
        /// <summary>
        /// Every icon in the array gets the same league type. The rewards go unchanged to the
        /// scroll header, and rank and orbs are shown as plain integers.
        /// </summary>
        public void ApplySettings(ZLeagueSettings.Type type, ZRewardBaseSettings[] rewards, int rank, int orbs)
        {
            foreach (var ico in _leagueIcons)
            {
                ico.SetLeagueType(type);
            }
            _leagueScrollHeaderWidget.Setup(rewards);
            var leagueNameKey = FenriNo.AppLogic.League.Client.Localization.ZLeagueTextKeys.GetLeagueName(type);
            _orbNumber.text = orbs.ToString();
            _rankNumber.text = rank.ToString();
            // The value from GetLeagueName is passed as the first format argument of the localized
            // league_name_text string.
            _leagueName.text = string.Format(ZLocalization.String("league_name_text"), leagueNameKey);
        }

        void ClosePopup()
        {
            // The hide request comes first and the claim event is sent afterwards, whether the
            // popup was closed by claim or by back.
            ZUiManager.instance.TryHidePopup(ZUiPopupKey.leagueFinishPopup);
            this.SendEvent("league_reward_claim");
        }
        #endregion Functions for the shared controller
    }
}
