/*
 * Serializable user record that both requests send and the list response returns in its results.
 */
using System;
using System.Collections.Generic;

namespace FenriNo.AppLogic.Leaderboard.Common.Protocol.V1
{
    [Serializable]
    public class ZLeaderboardUserInfo
    {
        public string userId;
        public int userLevel;
        public string userName;
        public int power;
        public List<int> orbs;

        public ZLeaderboardUserInfo()
        {
            // A new record starts with empty, non-null orbs.
            orbs = new List<int>();
        }
    }
}
