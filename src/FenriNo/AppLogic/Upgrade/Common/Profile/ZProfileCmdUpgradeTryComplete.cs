/*
 * Profile command carrying only an upgrade id, which DoCloneMembers copies onto a target of the
 * same type, turning a null or empty id into string.Empty.
 */
using System;
using FenriNo.AppLogic.Profile.Common;


namespace FenriNo.AppLogic.Upgrade.Common.Profile {
    [Serializable]
    public class ZProfileCmdUpgradeTryComplete : ZProfileCmd {
        public string upgradeId;


        protected override void DoCloneMembers(ZProfileCmd toObject) {
            ZProfileCmdUpgradeTryComplete castedToObject = toObject as ZProfileCmdUpgradeTryComplete;
            if (castedToObject != null) {
                castedToObject.upgradeId = (string.IsNullOrEmpty(this.upgradeId)) ? string.Empty : string.Copy(this.upgradeId);
            }
        }
    }
}
