/*
 * Base for offer accept buttons: Setup hands the offer settings to the overridable DoSetup, which
 * does nothing here, so a subclass must override it to fill the serialized text fields.
 */
using UnityEngine;
using UnityEngine.UI;
using FenriNo.AppLogic.Offer.Common.Settings;
using FenriNo.Menu.Utils;

namespace FenriNo.AppLogic.Offer.Client.Ui {
    public abstract class ZUiOfferAcceptButton : MonoBehaviour {
        [SerializeField] private ZButton _button;
        [SerializeField] protected Text _mainText;

        public ZButton button {
            get {
                return _button;
            }
        }

        public void Setup(ZOfferSettings offerSettings) {
            DoSetup(offerSettings);
        }

        protected virtual void DoSetup(ZOfferSettings offerSettings) {
        }
    }
}
