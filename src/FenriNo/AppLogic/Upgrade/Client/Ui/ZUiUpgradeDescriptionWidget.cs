/*
 * Base for description widgets that accept only keys of their target group; Setup and Cleanup
 * manage the key and the setup flag, and subclasses spawn and release their content in DoSetup and
 * DoCleanup.
 */
using FenriNo.AppLogic.Upgrade.Common.Settings;
using FenriNo.AppLogic.Upgrade.Common.Settings.Ext;
using JalriNor.Global;

namespace FenriNo.AppLogic.Upgrade.Client.Ui {
    public abstract class ZUiUpgradeDescriptionWidget : ZUiBaseWidget {

        protected string _upgradableObjectKey;
        public abstract ZUpgradeGroup targetGroup { get; }

        public bool isSetuped { get; private set; }

        /// <summary>
        /// Any earlier setup is cleaned up first, so pooled content is not leaked; a key from
        /// another group leaves the widget not set up.
        /// </summary>
        public void Setup(string upgradableObjectKey) {
            if (isSetuped) {
                Cleanup();
            }
            if (ZUpgradeGroupUtility.GetGroupByKey(upgradableObjectKey) == targetGroup) {
                _upgradableObjectKey = upgradableObjectKey;
                DoSetup();
                isSetuped = true;
            }
        }

        /// <summary>
        /// DoCleanup runs before the key is cleared, so subclasses can still use it to despawn
        /// their content.
        /// </summary>
        public void Cleanup() {
            DoCleanup();
            _upgradableObjectKey = string.Empty;
            isSetuped = false;
        }

        protected virtual void DoSetup() {
        }

        protected virtual void DoCleanup() {
        }
    }
}
