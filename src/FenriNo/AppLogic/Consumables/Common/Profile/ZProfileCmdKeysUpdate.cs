/*
 * Serializable profile command with no fields of its own beyond ZProfileCmd.
 */
using System;
using FenriNo.AppLogic.Profile.Common;

namespace FenriNo.AppLogic.Consumables.Common.Profile
{
    [Serializable]
    public class ZProfileCmdKeysUpdate : ZProfileCmd
    {
        public ZProfileCmdKeysUpdate()
        {
        }
    }
}
