/*
 * Unlock condition holding a league type, parsed from strings like "league-2".
 */
using FenriNo.AppLogic.League.Common.Settings;
using System;

namespace FenriNo.Settings.UnlockConditions
{
  [Serializable]
  public class ZReachLeagueUnlockCondition : ZIUnlockCondition
  {
    public ZLeagueSettings.Type leagueType;
  }
}
