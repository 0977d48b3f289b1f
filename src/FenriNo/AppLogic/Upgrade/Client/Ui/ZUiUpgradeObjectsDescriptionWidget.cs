/*
 * Describes an objects-group item by showing its icon at grades 1, 5 and 10, each with its grade
 * label.
 */
using UnityEngine;
using System.Collections.Generic;
using FenriNo.AppLogic.Upgrade.Common.Settings;
using UnityEngine.UI;
using JalriNor.Skeleton;
using FenriNo.Common.View;

namespace FenriNo.AppLogic.Upgrade.Client.Ui {
    public class ZUiUpgradeObjectsDescriptionWidget : ZUiUpgradeDescriptionWidget {

        /// <summary>
        /// Sample grades to display; each entry uses one icon parent and one text at the same
        /// index.
        /// </summary>
        private static readonly int[] _grades = new int[] { 1, 5, 10 };

        [SerializeField]
        private GameObject[] _iconParents;
        [SerializeField]
        private Text[] _gradeTexts;

        private List<ZLevelViewController> _levelViewControllers = new List<ZLevelViewController>();

        public override ZUpgradeGroup targetGroup { get { return ZUpgradeGroup.Objects; } }

        protected override void DoSetup() {
            // Content is spawned only when both serialized arrays have exactly three entries;
            // otherwise nothing is shown.
            if (_iconParents.Length == _grades.Length && _gradeTexts.Length == _grades.Length) {
                for (int i = 0; i < _grades.Length; i++) {
                    ZLevelViewController levelViewController = ZNewGlob<ZUiUpgradableObjectIconFactory>.instance.Spawn(_upgradableObjectKey, ZUiObjectSize.Medium, Vector3.zero, Quaternion.identity, _iconParents[i].transform);
                    // The icon's level value is set to the sample grade, so the three icons show
                    // the object at grades 1, 5 and 10.
                    levelViewController.value = _grades[i];
                    _gradeTexts[i].text = _grades[i].ToString();
                    _levelViewControllers.Add(levelViewController);
                }
            }
        }

        /// <summary>
        /// Every spawned icon goes back to the medium pool under the still-set key, and the list is
        /// emptied for the next Setup.
        /// </summary>
        protected override void DoCleanup() {
            foreach (var item in _levelViewControllers) {
                ZNewGlob<ZUiUpgradableObjectIconFactory>.instance.Despawn(_upgradableObjectKey, ZUiObjectSize.Medium, item);
            }
            _levelViewControllers.Clear();
        }
    }
}
