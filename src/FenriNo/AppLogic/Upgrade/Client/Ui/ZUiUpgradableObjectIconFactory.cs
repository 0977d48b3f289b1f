/*
 * Spawns and despawns pooled upgradable-object icons, choosing the pool by object key and size; a
 * pool has to exist for each key and size pair that callers use.
 */
using System.Collections.Generic;
using UnityEngine;
using JalriNor;
using JalriNor.Skeleton;
using FenriNo.Common.View;

namespace FenriNo.AppLogic.Upgrade.Client.Ui {
    public class ZUiUpgradableObjectIconFactory : ZNewGlob<ZUiUpgradableObjectIconFactory> {
        [SerializeField]
        private List<ZUiUpgradableObjectIconPool> _pools;

        public ZLevelViewController Spawn(string objectKey, ZUiObjectSize objectSize, Vector3 position, Quaternion rotation, Transform parent) {
            // Find returns null when no pool matches the pair, and the call then throws.
            GameObject go = GetPool(objectKey, objectSize).Spawn(position, rotation, parent);
            RectTransform rectTransform = go.GetComponent<RectTransform>();
            // Zero offsets put the icon's edges exactly on its anchors inside the new parent.
            rectTransform.offsetMin = Vector2.zero;
            rectTransform.offsetMax = Vector2.zero;
            return go.GetComponent<ZLevelViewController>();
        }

        /// <summary>
        /// The key and size passed here must be the ones used at spawn time, so the icon goes back
        /// to the same pool.
        /// </summary>
        public void Despawn(string objectKey, ZUiObjectSize objectSize, ZLevelViewController target) {
            GetPool(objectKey, objectSize).Despawn(target.gameObject);
        }

        private ZUiUpgradableObjectIconPool GetPool(string objectKey, ZUiObjectSize objectSize) {
            return _pools.Find(x => x.objectKey == objectKey && x.targetObjectSize == objectSize);
        }

    }
}
