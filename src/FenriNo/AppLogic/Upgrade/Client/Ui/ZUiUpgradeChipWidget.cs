/*
 * Displays one upgrade chip: a background for its rarity and a big pooled icon of the object it
 * upgrades, which can be revealed through a show animation.
 */
using System.Collections;
using UnityEngine;
using JalriNor.Global;
using JalriNor.Logic.Actions;
using FenriNo.AppLogic.Upgrade.Common.Settings;
using JalriNor.Skeleton;
using FenriNo.Common.View;
using FenriNo.Menu.Widgets;

namespace FenriNo.AppLogic.Upgrade.Client.Ui {
    public class ZUiUpgradeChipWidget : ZUiInteractableWidget {

        [SerializeField]
        private ZAction _showChipAction;

        [SerializeField]
        private GameObject _backgroundRarityCommon;
        [SerializeField]
        private GameObject _backgroundRarityRare;
        [SerializeField]
        private GameObject _backgroundRarityEpic;
        [SerializeField]
        private GameObject _upgradableObjectParent;

        /// <summary>
        /// The chip currently shown; its key is needed to return the icon to the right pool.
        /// </summary>
        private ZUpgradeChipSettings _chip;

        private ZLevelViewController _upgradableObjectIcon;

        public void Init(ZUpgradeChipSettings chip) {
            // The old icon is despawned using the old chip's key before _chip is replaced, because
            // the pool is chosen by key.
            if (_upgradableObjectIcon != null && _chip != null) {
                ZNewGlob<ZUiUpgradableObjectIconFactory>.instance.Despawn(_chip.upgradableObjectKey, ZUiObjectSize.Big, _upgradableObjectIcon);
                _upgradableObjectIcon = null;
            }

            _chip = chip;

            // Each rarity background is optional; the one matching the rarity is switched on and
            // the others off.
            if (_backgroundRarityCommon != null) {
                _backgroundRarityCommon.SetActive(_chip.rarity == ZChipRarity.Common);
            }

            if (_backgroundRarityRare != null) {
                _backgroundRarityRare.SetActive(_chip.rarity == ZChipRarity.Rare);
            }

            if (_backgroundRarityEpic != null) {
                _backgroundRarityEpic.SetActive(_chip.rarity == ZChipRarity.Epic);
            }

            _upgradableObjectIcon = ZNewGlob<ZUiUpgradableObjectIconFactory>.instance.Spawn(_chip.upgradableObjectKey, ZUiObjectSize.Big, Vector3.zero, Quaternion.identity, _upgradableObjectParent.transform);
            _upgradableObjectIcon.gameObject.SetActive(true);
            // The icon is shown at level value 1.
            _upgradableObjectIcon.value = 1f;
        }

        /// <summary>
        /// With both an aspect action and a show action present, the icon stays hidden while the
        /// animation plays and appears when it ends; otherwise it is shown at once.
        /// </summary>
        public IEnumerator Show(ZAspectAction aspectAction) {
            if (aspectAction != null && _showChipAction != null) {
                _upgradableObjectIcon.gameObject.SetActive(false);
                ZAction action = aspectAction.PlayAction(_showChipAction);
                yield return aspectAction.WaitAction(action);
            }

            _upgradableObjectIcon.gameObject.SetActive(true);
        }
    }
}
