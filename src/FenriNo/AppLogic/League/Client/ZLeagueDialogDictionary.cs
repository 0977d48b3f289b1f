using System;
using System.Collections.Generic;
using FenriNo.AppLogic.League.Common.Settings;

namespace FenriNo.AppLogic.League.Client
{
    /// <summary>
    /// The dialog key shown for each league.
    /// </summary>
    [Serializable]
    public class ZLeagueDialogDictionary : Dictionary<ZLeagueSettings.Type, string>
    {
    }
}
