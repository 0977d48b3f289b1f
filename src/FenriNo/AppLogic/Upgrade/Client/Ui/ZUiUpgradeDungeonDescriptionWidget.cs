/*
 * Describes a dungeon-group object with one medium icon and a localized description term derived
 * from the object key.
 */
using UnityEngine;
using FenriNo.AppLogic.Upgrade.Common.Settings;
using I2.Loc;
using UnityEngine.Serialization;
using JalriNor.Skeleton;
using FenriNo.AppLogic.Upgrade.Client.Localization;
using FenriNo.Common.View;

namespace FenriNo.AppLogic.Upgrade.Client.Ui {
    public class ZUiUpgradeDungeonDescriptionWidget : ZUiUpgradeDescriptionWidget {

        [SerializeField]
        private GameObject _iconParent;
        /// <summary>
        /// FormerlySerializedAs keeps values that were saved under the old field name.
        /// </summary>
        [FormerlySerializedAs("_descriptionText")]
        [SerializeField]
        private Localize _descriptionLocalize;

        private ZLevelViewController _levelViewController;

        public override ZUpgradeGroup targetGroup { get { return ZUpgradeGroup.Dungeon; } }

        protected override void DoSetup() {
            // This icon has to be despawned with the same key and size, which DoCleanup does.
            _levelViewController = ZNewGlob<ZUiUpgradableObjectIconFactory>.instance.Spawn(_upgradableObjectKey, ZUiObjectSize.Medium, Vector3.zero, Quaternion.identity, _iconParent.transform);
            _descriptionLocalize.Term = ZUpgradeTextKeys.GetUpgradableObjectDescriptionLocalizationKey(_upgradableObjectKey);
        }

        /// <summary>
        /// It relies on _upgradableObjectKey still being set, which the base Cleanup guarantees by
        /// clearing it only after this call.
        /// </summary>
        protected override void DoCleanup() {
            if (_levelViewController != null) {
                ZNewGlob<ZUiUpgradableObjectIconFactory>.instance.Despawn(_upgradableObjectKey, ZUiObjectSize.Medium, _levelViewController);
            }
            _levelViewController = null;
        }
    }
}
