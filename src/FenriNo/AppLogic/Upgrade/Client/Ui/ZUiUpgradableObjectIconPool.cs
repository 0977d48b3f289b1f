/*
 * A sized GameObject pool that also records which upgradable object key its icons belong to,
 * chosen in the inspector from the ZUpgradableObjectKey string list.
 */
using UnityEngine;
using FenriNo.AppLogic.Upgrade.Common.Settings;
using FenriNo.Menu.Utils;
using JalriNor;

namespace FenriNo.AppLogic.Upgrade.Client.Ui {
    public class ZUiUpgradableObjectIconPool : ZUiSizedGameObjectPool {

        [Space()]
        [Header("Upgradable object variables")]
        [SerializeField]
        [ZAttStringEnum(typeof(ZUpgradableObjectKey))]
        private string _objectKey;

        public string objectKey { get { return _objectKey; } }
    }
}
