/*
 * Adds nothing to the base button, so Setup leaves its serialized text unchanged.
 */
using UnityEngine;

namespace FenriNo.AppLogic.Offer.Client.Ui {
    public class ZUiOfferAcceptButtonYoutube : ZUiOfferAcceptButton {
    }
}
