/*
 * Shows the not-enough-chips popup. Before it appears, the popup sets its localized header and
 * button text and fills a chip widget from the "chips_type" key in the context; once shown, it
 * reveals the chip with an animation. The chip widget is spawned from a factory under a parent
 * object and despawned on hide, so each show cycle gets its own instance. Both buttons record a
 * DialogResult and then hide the popup by its key.
 */
using System.Collections.Generic;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using JalriNor.Global;
using JalriNor.Localization;

using FenriNo.Menu.Widgets.Hud;
using FenriNo.AppLogic.Upgrade.Common.Settings.Ext;
using FenriNo.AppLogic.Upgrade.Common.Settings;
using FenriNo.AppLogic.Settings.Common;
using FenriNo.AppLogic.Upgrade.Common;
using FenriNo.Menu.Utils;
using FenriNo.AppLogic.Upgrade.Client.Ui;
using FenriNo.Menu.Popups;

namespace FenriNo.AppLogic.Consumables.Client.Ui
{
    public class ZUiNotEnoughChipsPopupController : ZUiBaseWidget
    {
        public enum DialogResult
        {
            Store,
            Cancel
        }

        [SerializeField]
        private Text _popupNameText;

        [SerializeField]
        private Text _buttonText;

        [Space(2.0f)]
        [SerializeField]
        private GameObject _chipWidgetParent;

        private ZUiUpgradeChipWidget _chipWidget;

        [SerializeField]
        private JalriNor.Logic.Actions.ZAspectAction _aspectAction;

        #region Public Properties

        /// <summary>
        /// Set only by the buttons; before any click it holds Store, the enum's default value.
        /// </summary>
        public DialogResult dialogResult { get; private set; }

        #endregion

        #region Protected Methods

        protected override void DoWillShow(object context)
        {
            // The context must be a Dictionary<string, object> holding the chip type under
            // "chips_type". Any other context type leaves args null, and the indexer then throws.
            Dictionary<string, object> args = context as Dictionary<string, object>;
            string chipsType = args["chips_type"] as string;

            int chipsNumber = 0;
            if (args["chips_number"] is int)
            {
                chipsNumber = (int)args["chips_number"];
            }

            _popupNameText.text = ZLocalization.String("not_enought_chips_popup_header");
            _buttonText.text = ZLocalization.String("not_enought_chips_store_button_text");

            // A widget left over from a show that never reached DoDidHide is reused; otherwise a
            // Big widget is spawned under the parent.
            if (_chipWidget == null)
            {
                _chipWidget = JalriNor.Skeleton.ZNewGlob<ZUiUpgradeChipWidgetFactory>.instance.Spawn(ZUiObjectSize.Big, Vector3.zero, Quaternion.identity, _chipWidgetParent.transform);
            }

            ZUpgradeChipSettings chipSettings = chipsType.ToChipFromKey();
            _chipWidget.Init(chipSettings);
            // Stays hidden until DoDidShow starts CoShowChip, which makes it visible and waits for
            // its show animation driven by the aspect action.
            _chipWidget.isVisible = false;
        }

        protected override void DoDidShow(object context)
        {
            StartCoroutine(CoShowChip());
        }

        protected override void DoDidHide()
        {
            if (_chipWidget != null)
            {
                // Returned to the factory with the same Big size used to spawn it, then cleared so
                // the next DoWillShow spawns a new one.
                JalriNor.Skeleton.ZNewGlob<ZUiUpgradeChipWidgetFactory>.instance.Despawn(ZUiObjectSize.Big, _chipWidget.gameObject);
                _chipWidget = null;
            }
        }

        #endregion

        #region Public Methods

        public void OnStoreButtonClicked()
        {
            OnButtonClick(DialogResult.Store);
        }

        public void OnCloseButtonClicked()
        {
            OnButtonClick(DialogResult.Cancel);
        }

        #endregion

        #region Private Methods

        private IEnumerator CoShowChip()
        {
            _chipWidget.isVisible = true;
            yield return _chipWidget.Show(_aspectAction);
        }

        private void OnButtonClick(DialogResult result)
        {
            // Stored before hiding, so code that reacts to the hide can read the choice.
            dialogResult = result;
            JalriNor.Skeleton.ZNewGlob<ZUiManager>.instance.HidePopup("not_enough_chips_popup");
        }

        #endregion
    }
}
