/*
 * A Lean pool of ability icons, tagged with an ability name chosen from the ZUpgradeAbilityName
 * list so the ability icon factory can find it.
 */
using Lean.Pool;
using UnityEngine;
using FenriNo.AppLogic.Upgrade.Common.Settings;
using JalriNor;

namespace FenriNo.AppLogic.Upgrade.Client.Ui {
    public class ZUiUpgradeAbilityIconPool : LeanGameObjectPool {

        [Space()]
        [Header("Upgrade ability variables")]
        [SerializeField]
        [ZAttStringEnum(typeof(ZUpgradeAbilityName))]
        private string _abilityName;

        public string abilityName { get { return _abilityName; } }
    }
}
