using UnityEngine;
using UnityEngine.UI;
using FenriNo.AppLogic.Chest.Common.Profile;
using FenriNo.Menu.Widgets;

namespace FenriNo.AppLogic.Chest.Client.Ui
{
    /// <summary>
    /// Shows a chest's price text. The gem icon appears only for the Unlocking slot state.
    /// </summary>
    public class ZUiChestPriceWidget : ZUiInteractableWidget
    {
        [SerializeField]
        private GameObject _gemIcon;
        [SerializeField]
        private Text _text;


        public string priceText
        {
            get { return _text.text; }
            set { _text.text = value; }
        }

        //-------------------------------------------------------------------------
        public void ApplyState(ZProfileDataChestSlot.State state)
        {
            _gemIcon.SetActive(state == ZProfileDataChestSlot.State.Unlocking);
        }
    }
}
