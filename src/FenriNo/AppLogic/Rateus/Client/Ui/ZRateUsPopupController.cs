/*
 * Blurs the UI visible behind the rate-us popup while it shows and removes that blur when it
 * hides. Its two buttons either schedule an app-rating job or send a postponement event. Both
 * buttons then hide the popup by its name.
 */
using System.Linq;
using FenriNo.Menu.Effects;
using JalriNor.Global;
using JalriNor.Skeleton;
using UnityEngine;

namespace FenriNo.AppLogic.Rateus.Client.Ui
{
    public class ZRateUsPopupController : ZUiBaseWidget
    {
        protected override void DoWillShow(object context)
        {
            ZNewGlob<ZBlurManager>.instance.EnableBlur(new ZUiBaseWidget[] { ZNewGlob<ZUiManager>.instance.shownScreen });
            ZNewGlob<ZBlurManager>.instance.EnableBlur(ZNewGlob<ZUiManager>.instance.shownFrames.Cast<ZUiBaseWidget>());
            // The popup's own name "rate_us" is filtered out, so the popup stays sharp while every
            // other shown popup is blurred.
            ZNewGlob<ZBlurManager>.instance.EnableBlur(ZNewGlob<ZUiManager>.instance.shownPopups.Where(x => x.uiName != "rate_us")
                .Cast<ZUiBaseWidget>());
        }

        protected override void DoWillHide()
        {
            ZNewGlob<ZBlurManager>.instance.DisableBlur(new ZUiBaseWidget[] { ZNewGlob<ZUiManager>.instance.shownScreen });
            ZNewGlob<ZBlurManager>.instance.DisableBlur(ZNewGlob<ZUiManager>.instance.shownFrames.Cast<ZUiBaseWidget>());
            // The screen, frames and popup lists are read again at hide time, so the blur is
            // removed from whatever is shown then, not from what was shown when the popup opened.
            ZNewGlob<ZBlurManager>.instance.DisableBlur(ZNewGlob<ZUiManager>.instance.shownPopups.Where(x => x.uiName != "rate_us")
                .Cast<ZUiBaseWidget>());
        }

        public void OnRateButtonClicked()
        {
            var rateAppJob = new ZJobRateApp(true);
            rateAppJob.Schedule(null);
            
            Close();
        }

        public void OnLaterButtonClicked()
        {
            // ZRateUsTracker subscribes to this event name and clears its ready flag when it
            // arrives.
            ZObjectExtEvent.SendEvent(this, "app_rate_postponed");
            Close();
        }

        private void Close()
        {
            ZNewGlob<ZUiManager>.instance.HidePopup("rate_us", null);
        }
    }
}
