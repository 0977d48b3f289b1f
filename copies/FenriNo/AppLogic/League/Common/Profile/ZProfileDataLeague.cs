/*
 * Serializable league profile state; its collections and several fields have inline initializers,
 * so a new instance starts with empty collections, leagueIdPrevious at -1, both timestamps at
 * DateTime.MinValue and isFirstUpdate set to true.
 */
using System;
using System.Collections.Generic;
using FenriNo.AppLogic.League.Common.Settings;

namespace FenriNo.AppLogic.League.Common.Profile {

[Serializable]
public class ZProfileDataLeague {
    
    #region Variablbes
    /// <summary>
    /// Both dialog maps are keyed by string, not by the integer league ids stored below.
    /// </summary>
    public Dictionary<string, bool> showedDialogsBegin = new Dictionary<string, bool>();

    public Dictionary<string, bool> showedDialogsEnd = new Dictionary<string, bool>();

    public List<int> wonLeaguesList = new List<int>();
    
    public int initialOrbCount;

    public int leagueIdCurrent;

    public int leagueIdPrevious = -1;

    public DateTime lastUpdatedTime = DateTime.MinValue;

    /// <summary>
    /// Stored as a double, unlike the DateTime timestamps beside it.
    /// </summary>
    public double currentLeagueEndTime;

    public Dictionary<string, int> leagueRank = new Dictionary<string, int>();

    public Dictionary<string, List<ZLeagueUserSettings>> leaguesUserSettings =
        new Dictionary<string, List<ZLeagueUserSettings>>();

    public DateTime botLastStatusUpdate = DateTime.MinValue;

    public bool isFirstUpdate = true;

    public bool isLocked;

    #endregion
}

}
