/*
 * Spawns and despawns pooled chip widgets, choosing the pool only by size, and stretches each
 * spawned widget onto its anchors.
 */
using System.Collections.Generic;
using UnityEngine;
using JalriNor;
using JalriNor.Skeleton;
using FenriNo.Menu.Utils;

namespace FenriNo.AppLogic.Upgrade.Client.Ui {
    public class ZUiUpgradeChipWidgetFactory : ZNewGlob<ZUiUpgradeChipWidgetFactory> {
        [SerializeField]
        private List<ZUiSizedGameObjectPool> _pools;

        /// <summary>
        /// The pooled prefab must carry a ZUiUpgradeChipWidget, otherwise this returns null.
        /// </summary>
        public ZUiUpgradeChipWidget Spawn(ZUiObjectSize objectSize, Vector3 position, Quaternion rotation, Transform parent) {
            GameObject go = GetPool(objectSize).Spawn(position, rotation, parent);
            RectTransform rectTransform = go.GetComponent<RectTransform>();
            rectTransform.offsetMin = Vector2.zero;
            rectTransform.offsetMax = Vector2.zero;
            return go.GetComponent<ZUiUpgradeChipWidget>();
        }

        /// <summary>
        /// The size must match the one used at spawn time; a size with no pool makes Find return
        /// null and the call throw.
        /// </summary>
        public void Despawn(ZUiObjectSize objectSize, GameObject target) {
            GetPool(objectSize).Despawn(target);
        }

        private ZUiSizedGameObjectPool GetPool(ZUiObjectSize objectSize) {
            return _pools.Find(x => x.targetObjectSize == objectSize);
        }
    }
}
