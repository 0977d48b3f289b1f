/*
 * Turns a short settings string such as "gems-50" into an unlock condition object. The extension
 * method passes the string to a fixed list of parsers in order and returns the first non-null
 * result. If no parser recognizes the string, it returns null. Each parser looks for its keyword
 * anywhere in the string, then reads the integer after the first '-'.
 */
using System;
using System.Collections.Generic;
using FenriNo.AppLogic.League.Common.Settings;
using FenriNo.Settings.UnlockConditions;


namespace FenriNo.Settings.Ext
{


  public static class ZStringExt
  {


    #region API

    /// <summary>
    /// For null or empty input, every parser returns null, so the result is null.
    /// </summary>
    public static ZIUnlockCondition ToUnlockCondition(this string str)
    {
      ZIUnlockCondition zRet = null;

      for (var i = 0; i < _parseMethods.Count; i++)
      {
        zRet = _parseMethods[i](str);
        
        if (zRet != null)
        {
          break;
        }
      }

      return zRet;
    }

    #endregion


    #region impl

    /// <summary>
    /// Order matters: a string containing both "ads" and "level" is parsed as an ad condition.
    /// </summary>
    static readonly List<Func<string, ZIUnlockCondition>> _parseMethods = new List<Func<string, ZIUnlockCondition>>
    {
      ParseAdUnlockCondition,
      ParseGemsUnlockCondition,
      ParseLevelUnlockCondition,
      ParseLeagueUnlockCondition
    };


    static ZWatchAdUnlockCondition ParseAdUnlockCondition(string str)
    {
      ZWatchAdUnlockCondition zResult = null;

      if (!string.IsNullOrEmpty(str) && str.Contains("ads"))
      {
        // Takes the segment after the first dash, so "ads-3" gives 3. A missing segment or
        // non-integer text throws.
        int times = int.Parse(str.Split('-')[1]);
        zResult = new ZWatchAdUnlockCondition {times = times};
      }

      return zResult;
    }


    static ZBuyForGemsUnlockCondition ParseGemsUnlockCondition(string str)
    {
      ZBuyForGemsUnlockCondition zResult = null;

      if (!string.IsNullOrEmpty(str) && str.Contains("gems"))
      {
        int price = int.Parse(str.Split('-')[1]);
        zResult = new ZBuyForGemsUnlockCondition {price = price};
      }

      return zResult;
    }


    static ZReachLevelUnlockCondition ParseLevelUnlockCondition(string str)
    {
      ZReachLevelUnlockCondition zResult = null;

      if (!string.IsNullOrEmpty(str) && str.Contains("level"))
      {
        int level = int.Parse(str.Split('-')[1]);
        zResult = new ZReachLevelUnlockCondition {value = level};
      }

      return zResult;
    }


    static ZReachLeagueUnlockCondition ParseLeagueUnlockCondition(string str)
    {
      ZReachLeagueUnlockCondition zResult = null;

      if (!string.IsNullOrEmpty(str) && str.Contains("league"))
      {
        // The number is cast straight to the league type, so "league-2" gives the member with
        // value 2.
        ZLeagueSettings.Type lType = (ZLeagueSettings.Type) int.Parse(str.Split('-')[1]);
        zResult = new ZReachLeagueUnlockCondition {leagueType = lType};
      }

      return zResult;
    }

    #endregion


  }
}
