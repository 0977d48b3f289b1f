/*
 * A popup that shows an orb value passed as its show context, in both a text field and an orb
 * widget, under a localized header. Both buttons call Close. Close hides "ritual_popup" and opens
 * "ritual_screen" only if that screen is not already shown.
 */
using JalriNor.Global;
using JalriNor.Localization;
using FenriNo.Menu.Utils;
using JalriNor.Skeleton;
using UnityEngine;
using UnityEngine.UI;

namespace FenriNo.AppLogic.Ritual.Client.Ui
{
    public class ZUiRitualPopupController : ZUiBaseWidget
    {
        [SerializeField]
        private Text _orbValueText;
        [SerializeField]
        private ZUiOrbWidget _orbWidget;
        [SerializeField]
        private Text _headerText;

        protected override void DoWillShow (object context)
        {
            // The context must be a boxed int. Any other type throws InvalidCastException, and
            // null throws NullReferenceException.
            var value = (int)context;
            this._orbValueText.text = ZMenuUtils.GetString (value);
            this._orbWidget.value = value;
            this._orbWidget.isVisible = true;
            this._headerText.text = ZLocalization.String ("ritual_popup_header");
        }
        
        public void OnOkButtonClicked ()
        {
            this.Close ();
        }
        
        public void OnCloseButtonClicked ()
        {
            this.Close ();
        }

        private void Close ()
        {
            ZNewGlob<ZUiManager>.instance.HidePopup ("ritual_popup");
            // The check avoids showing the ritual screen a second time when it is already up.
            if (!ZNewGlob<ZUiManager>.instance.IsScreenShown ("ritual_screen"))
            {
                ZNewGlob<ZUiManager>.instance.ShowScreen ("ritual_screen");
            }
        }
    }
}
