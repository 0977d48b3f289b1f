/*
 * Spawns and despawns pooled ability icons, choosing the pool by ability name, and stretches each
 * spawned icon onto its anchors.
 */
using System.Collections.Generic;
using UnityEngine;
using JalriNor;
using JalriNor.Skeleton;

namespace FenriNo.AppLogic.Upgrade.Client.Ui {
    public class ZUiUpgradeAbilityIconFactory : ZNewGlob<ZUiUpgradeAbilityIconFactory> {
        [SerializeField]
        private List<ZUiUpgradeAbilityIconPool> _pools;

        public GameObject Spawn(string abilityName, Vector3 position, Quaternion rotation, Transform parent) {
            GameObject go = GetPool(abilityName).Spawn(position, rotation, parent);
            RectTransform rectTransform = go.GetComponent<RectTransform>();
            rectTransform.offsetMin = Vector2.zero;
            rectTransform.offsetMax = Vector2.zero;
            return go;
        }

        public void Despawn(string abilityName, GameObject target) {
            // The name must be the one used at spawn time, so the icon goes back to the same pool.
            GetPool(abilityName).Despawn(target.gameObject);
        }

        private ZUiUpgradeAbilityIconPool GetPool(string abilityName) {
             // A name with no matching pool makes Find return null, and Spawn or Despawn then
             // throws.
             return _pools.Find(x => x.abilityName == abilityName);
        }
    }
}
