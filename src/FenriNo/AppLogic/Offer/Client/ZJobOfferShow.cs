/*
 * Shows the offer popup for an offer id and finishes once the player closes it.
 */
using System.Collections;
using UnityEngine;
using JalriNor;
using JalriNor.Global;
using JalriNor.Skeleton;

namespace FenriNo.AppLogic.Offer.Client
{
    public class ZJobOfferShow : ZJob<ZAnsSimple>
    {
        private string _offerId;

        public ZJobOfferShow(string offerId)
        {
            _offerId = offerId;
        }

        protected override void DoExecute()
        {
            StartCoroutine(CoExecute());
        }

        private IEnumerator CoExecute()
        {
            var offerSettings = ZNewGlob<ZOfferManager>.instance.GetOfferSettings(_offerId);

            // An unknown id shows nothing but still answers success.
            if (offerSettings != null)
            {
                // First waits for any offer popup that is already open to close, so that this call
                // does not show its popup over it.
                yield return new WaitWhile(() => ZNewGlob<ZUiManager>.instance.IsPopupShown(ZUiPopupKey.offerPopup));

                ZNewGlob<ZUiManager>.instance.ShowPopup(ZUiPopupKey.offerPopup, offerSettings);

                // The job ends only after this popup has closed.
                yield return new WaitWhile(() => ZNewGlob<ZUiManager>.instance.IsPopupShown(ZUiPopupKey.offerPopup));
            }

            Fetch(new ZAnsSimple(true));
        }
    }
}
