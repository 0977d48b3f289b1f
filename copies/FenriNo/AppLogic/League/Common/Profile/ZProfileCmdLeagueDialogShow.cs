/*
 * Serializable profile command carrying a ZLeagueSettings.Type value and an isLeagueBegin flag.
 */
using System;
using FenriNo.AppLogic.League.Common.Settings;
using FenriNo.AppLogic.Profile.Common;

namespace FenriNo.AppLogic.League.Common.Profile {

[Serializable]
public class ZProfileCmdLeagueDialogShow : ZProfileCmd {

    #region Variables

    public ZLeagueSettings.Type leagueType;

    public bool isLeagueBegin;
    
    #endregion
    
}

}
