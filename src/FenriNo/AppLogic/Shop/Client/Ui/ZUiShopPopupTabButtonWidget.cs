/*
 * Tab button in the shop popup that highlights itself and shows or hides the tab widget bound to
 * it. Setup binds the tab and DoInit hooks the button. A click notifies onClick subscribers and
 * then sends a "shop_tab_button_clicked" event carrying the index.
 */
using System;
using UnityEngine;
using UnityEngine.Assertions;
using UnityEngine.UI;
using FenriNo.Menu.Utils;
using FenriNo.Menu.Widgets;
using JalriNor.Global;

namespace FenriNo.AppLogic.Shop.Client.Ui
{
    public class ZUiShopPopupTabButtonWidget : ZUiInteractableWidget
    {
        #region Fields

        [SerializeField] private int _index;

        [SerializeField] private ZButton _button;

        [SerializeField] private GameObject _highlightContent;
        [SerializeField] private GameObject _normalContent;

        private ZUiShopPopupTabWidget _target;
        private bool _isHighlighted;
        #endregion

        #region Events

        public event Action<ZUiShopPopupTabButtonWidget> onClick;
        #endregion

        #region Properties

        public int index
        {
            get { return _index; }
        }

        public bool isHighlighted
        {
            get
            {
                return _isHighlighted;
            }

            // Setting this drives the bound tab's visibility, so Setup must run first or _target
            // is null.
            set
            {
                _isHighlighted = value;
                _normalContent.SetActive(!_isHighlighted);
                _highlightContent.SetActive(_isHighlighted);
                _target.isVisible = _isHighlighted;
            }
        }
        #endregion

        #region Methods

        protected override void DoInit()
        {
            _button.onClickEnd.AddListener(OnButtonCLicked);
        }

        protected override void DoSetInteraction(bool value)
        {
            _button.interactable = value;
        }

        public void Setup(ZUiShopPopupTabWidget tabWidget)
        {
            _target = tabWidget;
        }

        private void OnButtonCLicked()
        {
	        // Subscribers run before the global event is sent; with none attached, only the event
	        // goes out.
	        if (onClick != null)
		        onClick(this);

            this.SendEvent("shop_tab_button_clicked", "index", _index);
        }
        #endregion
    }
}
