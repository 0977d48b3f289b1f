/*
 * Converts config strings into unlock conditions and power-up types. ToUnlockCondition tries each
 * private parser in list order and returns the first non-null result. Each parser claims a string
 * by a substring match on its keyword and reads the number after the first '-'. Null, empty or
 * unmatched strings give null.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using FenriNo.AppLogic.League.Common.Settings;
using FenriNo.Common.Settings.Gameplay.PowerUp;
using FenriNo.Settings.UnlockConditions;

namespace FenriNo.Settings.Ext
{
    public static class ZStringExt
    {
        /// <summary>
        /// Order matters because matching uses Contains, not a prefix check: a string containing
        /// both "ads" and "level" is taken by the ad parser.
        /// </summary>
        private static readonly List<Func<String, ZIUnlockCondition>> _parseMethods = new List<Func<String, ZIUnlockCondition>>() {
            ParseAdUnlockCondition,
            ParseGemsUnlockCondition,
            ParseLevelUnlockCondition,
            ParseLeagueUnlockCondition,
        };

        /// <summary>
        /// For example, "gems-50" is skipped by the ad parser and becomes a gems condition with
        /// price 50.
        /// </summary>
        public static ZIUnlockCondition ToUnlockCondition(this String str)
        {
            ZIUnlockCondition result = null;

            for (int i = 0; i < _parseMethods.Count; i++)
            {
                result = _parseMethods[i](str);
                if (result != null)
                    break;
            }

            return result;
        }

        /// <summary>
        /// Lower-cases the input, then upper-cases its first character before a case-sensitive
        /// Enum.Parse, so "aBC" becomes "Abc". Empty input throws at [0], and a name with no
        /// matching member throws ArgumentException.
        /// </summary>
        public static ZGpPowerUpType ToPowerUpType(this String powerUpTypeStr)
        {
            powerUpTypeStr = powerUpTypeStr.ToLowerInvariant();
            var firstLetter = Char.ToUpperInvariant(powerUpTypeStr[0]);
            powerUpTypeStr = powerUpTypeStr.Remove(0, 1);
            var sb = new StringBuilder();
            sb.Append(firstLetter);
            sb.Append(powerUpTypeStr);
            powerUpTypeStr = sb.ToString();
            var result = (ZGpPowerUpType)Enum.Parse(typeof(ZGpPowerUpType), powerUpTypeStr);
            return result;
        }

        private static ZWatchAdUnlockCondition ParseAdUnlockCondition(String str)
        {
            ZWatchAdUnlockCondition result = null;

            // A matched string without '-' throws IndexOutOfRangeException at [1], and a
            // non-numeric second part throws FormatException. The same holds for the other
            // parsers.
            if (!string.IsNullOrEmpty(str) && str.Contains("ads"))
            {
                var splitedString = str.Split('-');
                var value = Int32.Parse(splitedString[1]);
                result = new ZWatchAdUnlockCondition { times = value };
            }

            return result;
        }

        private static ZBuyForGemsUnlockCondition ParseGemsUnlockCondition(String str)
        {
            ZBuyForGemsUnlockCondition result = null;

            if (!string.IsNullOrEmpty(str) && str.Contains("gems"))
            {
                var splitedString = str.Split('-');
                var value = Int32.Parse(splitedString[1]);
                result = new ZBuyForGemsUnlockCondition { price = value };
            }

            return result;
        }

        private static ZReachLevelUnlockCondition ParseLevelUnlockCondition(String str)
        {
            ZReachLevelUnlockCondition result = null;

            if (!string.IsNullOrEmpty(str) && str.Contains("level"))
            {
                var splitedString = str.Split('-');
                var value = Int32.Parse(splitedString[1]);
                result = new ZReachLevelUnlockCondition { value = value };
            }

            return result;
        }

        private static ZReachLeagueUnlockCondition ParseLeagueUnlockCondition(String str)
        {
            ZReachLeagueUnlockCondition result = null;

            if (!string.IsNullOrEmpty(str) && str.Contains("league"))
            {
                var splitedString = str.Split('-');
                // The number is cast to the league type without a range check, so "league-2"
                // yields type value 2 whether or not that value is named.
                var value = (ZLeagueSettings.Type)Int32.Parse(splitedString[1]);
                result = new ZReachLeagueUnlockCondition { leagueType = value };
            }

            return result;
        }
    }
}
