/*
 * Shows a stolen orb amount and a booster amount as labels, with animated show and hide. The orb
 * amount is held by the inner orb widget, which value reads and writes through, while the booster
 * is kept in a local field. Show and Hide start their actions without waiting for them or keeping
 * a handle.
 */
using UnityEngine;
using UnityEngine.UI;
using FenriNo.AppLogic.Ritual.Client.Ui;
using FenriNo.Menu.Utils;
using JalriNor.Global;
using JalriNor.Logic.Actions;

namespace FenriNo.Menu.Widgets
{
    public class ZUiStolenOrbWidget : ZUiBaseWidget
    {
        /// <summary>
        /// Setting value updates the label and then passes the number on to the orb widget.
        /// </summary>
        public int value
        {
            get { return _orbWidget.value; }
            set
            {
                _orbValueText.text = ZMenuUtils.GetString(value);
                _orbWidget.value = value;
            }
        }
        
        public int orbBooster
        {
            get { return _orbBooster; }
            set
            {
                _orbBoosterText.text = ZMenuUtils.GetString(value);
                _orbBooster = value;
            }
        }

        [SerializeField]
        private Text _orbValueText;
        [SerializeField]
        private Text _orbBoosterText;
        [SerializeField]
        private ZUiOrbWidget _orbWidget;

        [Space]
        [Header("Actions")]
        [SerializeField]
        private ZAspectAction _aspectAction;
        [SerializeField]
        private ZAction _showAction;
        [SerializeField]
        private ZAction _hideAction;

        private int _orbBooster;

        public void Show()
        {
            _aspectAction.PlayAction(_showAction);
        }

        public void Hide()
        {
            _aspectAction.PlayAction(_hideAction);
        }
    }
}
