/*
 * Profile command that adds no fields or clone logic to ZProfileCmd.
 */
using System;
using FenriNo.AppLogic.Profile.Common;


namespace FenriNo.AppLogic.Upgrade.Common.Profile {
    [Serializable]
    public class ZProfileCmdUpgradesUpdate : ZProfileCmd {
        
    }
}
