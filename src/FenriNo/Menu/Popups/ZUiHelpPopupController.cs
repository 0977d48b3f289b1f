/*
 * Help popup that blurs the lobby background frame and the screen currently shown while it is
 * open, and removes both blurs after it hides. Its buttons close the popup through the UI manager
 * or start the rating prompt.
 */
using FenriNo.Menu.Effects;
using JalriNor.Global;
using JalriNor.Skeleton;

namespace FenriNo.Menu.Popups
{
    public class ZUiHelpPopupController : ZUiBaseWidget
    {
        protected override void DoWillShow(object context)
        {
            ZNewGlob<ZBlurManager>.instance.EnableBlur(
                ZNewGlob<ZUiManager>.instance.GetFrame(ZUiFrameKey.lobbyBackgroundFrame));
            
            ZNewGlob<ZBlurManager>.instance.EnableBlur(
                ZNewGlob<ZUiManager>.instance.shownScreen);
        }

        protected override void DoDidHide()
        {
            // Each call matches one in DoWillShow. shownScreen is looked up again here, so this
            // reaches the screen blurred earlier only if that screen is still the one shown.
            ZNewGlob<ZBlurManager>.instance.DisableBlur(
                ZNewGlob<ZUiManager>.instance.GetFrame(ZUiFrameKey.lobbyBackgroundFrame));

            ZNewGlob<ZBlurManager>.instance.DisableBlur(
                ZNewGlob<ZUiManager>.instance.shownScreen);
        }

        public void OnCloseButtonClicked()
        {
            ZNewGlob<ZUiManager>.instance.HidePopup(ZUiPopupKey.helpPopup, null);
        }

        public void OnWriteReviewButtonClicked()
        {
            ZNewGlob<ZRateUsManager>.instance.rater.Rate();
        }
    }
}
