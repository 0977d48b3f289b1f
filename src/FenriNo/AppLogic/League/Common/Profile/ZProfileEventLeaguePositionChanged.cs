/*
 * Serializable profile event holding a previous and a new integer position.
 */
using System;
using FenriNo.AppLogic.Profile.Common;

namespace FenriNo.AppLogic.League.Common.Profile {

[Serializable]
public class ZProfileEventLeaguePositionChanged : ZProfileEvent {

    #region Variables
    
    public int previousPosition;

    public int newPosition;


    #endregion

}

}
