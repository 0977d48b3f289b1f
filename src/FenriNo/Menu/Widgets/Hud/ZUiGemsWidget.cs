/*
 * Shows a gem count in the HUD and opens the shop popup from its plus button; setting value
 * updates the label, and interaction toggles only the shop button.
 */
using UnityEngine;
using UnityEngine.UI;
using FenriNo.Menu.Common;
using FenriNo.Menu.Utils;
using FenriNo.Skeleton.Events;
using FenriNo.Skeleton.Messages;
using JalriNor.Global;
using JalriNor.Skeleton;

namespace FenriNo.Menu.Widgets.Hud
{
    public class ZUiGemsWidget : ZUiInteractableWidget, ZIValuable
    {
        [SerializeField]
        private Text _valueText;
        [SerializeField]
        private ZButton _shopButton;
        
        private float _value;
        
        public float value
        {
            get { return _value; }
            set
            {
                // The float is stored as given, but the label shows it cast to int, which
                // truncates toward zero, so 12.9 displays as 12.
                _value = value;
                _valueText.text = ZMenuUtils.GetString((int)value);
            }
        }
        
        protected override void DoSetInteraction(bool value)
        {
            _shopButton.interactable = value;
        }

        public void OnPlusButtonClicked()
        {
            ZNewGlob<ZUiManager>.instance.ShowPopup(ZUiPopupKey.shopPopup, "gem", null, false);
            this.SendEvent("shop_button_clicked");
        }
        
    }
}
