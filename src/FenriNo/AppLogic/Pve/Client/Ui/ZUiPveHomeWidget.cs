/*
 * Exposes the home button to callers and ties the base widget's interaction state to that button's
 * interactable flag.
 */
using UnityEngine;
using FenriNo.Menu.Utils;
using FenriNo.Menu.Widgets;

namespace FenriNo.AppLogic.Pve.Client.Ui
{
    public class ZUiPveHomeWidget : ZUiInteractableWidget
    {
        [SerializeField] private ZButton _button;

        public ZButton button
        {
            get { return _button; }
        }

        protected override void DoSetInteraction(bool value)
        {
            _button.interactable = value;
        }
    }
}
