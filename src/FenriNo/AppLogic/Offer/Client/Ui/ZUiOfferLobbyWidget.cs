/*
 * Lobby widget for one offer type. UpdateState shows the widget only while ZOfferManager holds a
 * current offer of that type with time left, and writes the countdown. OnClick opens the offer
 * popup with that same offer.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using FenriNo.AppLogic.Offer.Common.Settings;
using FenriNo.Menu.Widgets;
using JalriNor.Global;
using JalriNor.Skeleton;

namespace FenriNo.AppLogic.Offer.Client.Ui {
    public class ZUiOfferLobbyWidget : ZUiInteractableWidget, ZIUpdatable {
        [SerializeField] private Text _textTimer;

        [SerializeField] private ZOfferType _offerType;
        
        private TimeSpan _offertimeLeft;

        private bool _isCounting;

        public ZOfferType offerType {
            get { return _offerType; }

            set { _offerType = value; }
        }

        public void UpdateState() {
            if (ZOfferManager.instance.TryGetCurrentOffer(_offerType) != null) {
                _offertimeLeft = ZOfferManager.instance.GetCurrentOfferLeftTime(_offerType);
                // Hides the widget once the remainder is zero or negative, which happens after an
                // offer expires; thirty seconds left still counts, since that is 0.5 minutes.
                if (_offertimeLeft.TotalMinutes > 0) {
                    isVisible = true;
                    // TotalHours keeps spans over a day from wrapping, so 26 h 5 min 9 s reads
                    // 26:05:09.
                    _textTimer.text = string.Format("{0:D2}:{1:D2}:{2:D2}", (int)_offertimeLeft.TotalHours, _offertimeLeft.Minutes,
                        _offertimeLeft.Seconds);
                } else {
                    isVisible = false;
                }
            } else {
                isVisible = false;
            }
        }

        public void OnClick() {
            ZUiManager.instance.ShowPopup(ZUiPopupKey.offerPopup, ZOfferManager.instance.TryGetCurrentOffer(_offerType), null, false);
        }
    }
}
