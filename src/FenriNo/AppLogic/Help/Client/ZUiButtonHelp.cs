/*
 * Turns a ZButton into a help opener. DoInit finds the required sibling ZButton and listens to its
 * click-end event. Each click shows the help popup and passes the serialized localization key as
 * the show context, which the popup sets as its text term and the analytics tracker logs.
 */
using FenriNo.Menu.Utils;
using JalriNor.Global;
using JalriNor.Skeleton;
using UnityEngine;

namespace FenriNo.AppLogic.Help.Client
{
    [DisallowMultipleComponent]
    [RequireComponent(typeof(ZButton))]
    public class ZUiButtonHelp : ZUiBaseWidget
    {
        /* Properties
		-------------------------------------*/
        [SerializeField] private string _helpLocalizationKey;
        private ZButton _targetButton;
        /* Methods (protected)
		-------------------------------------*/
        protected override void DoInit()
        {
            _targetButton = GetComponent<ZButton>();
            _targetButton.onClickEnd.AddListener(OnButtonClicked);
        }
        /* Events
		-------------------------------------*/
        private void OnButtonClicked()
        {
            ZNewGlob<ZUiManager>.instance.ShowPopup(ZUiPopupKey.helpPopup, _helpLocalizationKey);
        }
    }
}
