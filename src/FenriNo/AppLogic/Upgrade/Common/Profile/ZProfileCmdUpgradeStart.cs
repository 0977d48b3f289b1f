/*
 * Profile command holding the upgrade group and upgrade id; DoCloneMembers copies both onto a
 * target of the same type and leaves a target of any other type untouched.
 */
using System;
using FenriNo.AppLogic.Profile.Common;
using FenriNo.AppLogic.Upgrade.Common.Settings;


namespace FenriNo.AppLogic.Upgrade.Common.Profile {
    [Serializable]
    public class ZProfileCmdUpgradeStart : ZProfileCmd {
        public ZUpgradeGroup group;
        public string upgradeId;
        
        
        protected override void DoCloneMembers(ZProfileCmd toObject) {
            ZProfileCmdUpgradeStart castedToObject = toObject as ZProfileCmdUpgradeStart;
            if (castedToObject != null) {
                castedToObject.group = this.group;
                // A null or empty id becomes string.Empty on the copy, so a clone never carries a
                // null id.
                castedToObject.upgradeId = (string.IsNullOrEmpty(this.upgradeId)) ? string.Empty : string.Copy(this.upgradeId);
            }
        }
    }
}
