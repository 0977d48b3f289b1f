/*
 * Fills an in-app purchase accept button from offer settings. The main text shows the store's
 * formatted price for the offer price alias. The discount badge and the crossed-out old price are
 * shown only when the discount is above zero.
 */
using UnityEngine;
using UnityEngine.UI;
using FenriNo.AppLogic.Offer.Common.Settings;
using JalriNor.Skeleton;
using JalriNor.Purchase;

namespace FenriNo.AppLogic.Offer.Client.Ui {
    public class ZUiOfferAcceptButtonInApp : ZUiOfferAcceptButton {
        [SerializeField] private GameObject _discountContent;
        [SerializeField] private Text _discountText;
        [SerializeField] private GameObject _oldPriceContent;
        [SerializeField] private Text _oldPriceText;

        protected override void DoSetup(ZOfferSettings offerSettings) {
            _mainText.text = ZPurchaseManager.instance.GetProductInfoForAlias(offerSettings.priceOffer).formattedPrice;
            _discountContent.SetActive(offerSettings.discount > 0);
            // The text is set even when the badge is hidden; a discount of 25 reads "- 25 %".
            _discountText.text = string.Format("- {0} %", offerSettings.discount);
            _oldPriceContent.SetActive(offerSettings.discount > 0);
            _oldPriceText.text = ZPurchaseManager.instance.GetProductInfoForAlias(offerSettings.priceCrossed).formattedPrice;
        }
    }
}
