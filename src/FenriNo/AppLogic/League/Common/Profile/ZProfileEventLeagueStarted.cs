using System;
using FenriNo.AppLogic.Profile.Common;

namespace FenriNo.AppLogic.League.Common.Profile {

/// <summary>
/// Profile event for when the league has started.
/// </summary>
[Serializable]
public class ZProfileEventLeagueStarted : ZProfileEvent {

    #region Variables

    /// <summary>
    /// Orb count at the start of the league.
    /// </summary>
    public int initialOrbsCount;

    #endregion
    
}

}
