/*
 * Carries a PvP profile data snapshot and the initiator's string as a serializable profile
 * command, and deep-copies both when the base class clones the command.
 */
using System;
using FenriNo.AppLogic.Profile.Common;
using FenriNo.Settings.Core;
using FenriNo.Settings.Gameplay;

namespace FenriNo.AppLogic.Pvp.Common.Profile.Command
{
    #region Commands

    [Serializable]
    public class ZProfileCmdPvpDataChange : ZProfileCmd
    {
        public ZProfileDataPvp data;

        public string initiator;

        #region Public methods
        protected override void DoCloneMembers(ZProfileCmd toObject)
        {
            ZProfileCmdPvpDataChange cmdObject = toObject as ZProfileCmdPvpDataChange;
            if (cmdObject != null)
            {
                // The clone gets its own PvP data object, so editing one command's statistics does
                // not change the other; a null source stays null.
                cmdObject.data = data != null ? data.Clone() as ZProfileDataPvp : null;
                cmdObject.initiator = string.IsNullOrEmpty(initiator) ? string.Empty : string.Copy(initiator);
            }
        }
        #endregion
    }

    #endregion
}
