/*
 * Drives the help popup. Before showing, it blurs the lobby background frame and the currently
 * shown screen, then sets the message to the localization term passed as show context. After
 * hiding, it asks the blur manager to disable blur on the frame and on whichever screen is shown
 * at that moment. The close button handler asks the UI manager to hide this popup by its key.
 */
using I2.Loc;
using FenriNo.Menu.Effects;
using JalriNor.Global;
using JalriNor.Skeleton;
using UnityEngine;

namespace FenriNo.AppLogic.Help.Client
{
    public class ZUiHelpPopupController : ZUiBaseWidget
    {
        /* Properties
		-------------------------------------*/
        [SerializeField] private Localize _localizeMessage;
        /* Methods (protected)
		-------------------------------------*/
        protected override void DoWillShow(object context)
        {
            ZNewGlob<ZBlurManager>.instance.EnableBlur(
                    ZNewGlob<ZUiManager>.instance.GetFrame(ZUiFrameKey.lobbyBackgroundFrame));
            ZNewGlob<ZBlurManager>.instance.EnableBlur(
                    ZNewGlob<ZUiManager>.instance.shownScreen);
            // A context that is not a string gives a null term.
            var key = context as string;
            _localizeMessage.SetTerm(key);
        }
        protected override void DoDidHide()
        {
            ZNewGlob<ZBlurManager>.instance.DisableBlur(
                    ZNewGlob<ZUiManager>.instance.GetFrame(ZUiFrameKey.lobbyBackgroundFrame));
            ZNewGlob<ZBlurManager>.instance.DisableBlur(
                    ZNewGlob<ZUiManager>.instance.shownScreen);
        }
        /* Methods (public)
		-------------------------------------*/
        public void OnCloseButtonClicked()
        {
            ZNewGlob<ZUiManager>.instance.TryHidePopup(ZUiPopupKey.helpPopup);
        }
    }
}
