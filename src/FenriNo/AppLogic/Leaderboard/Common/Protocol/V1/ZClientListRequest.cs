/*
 * Serializable Leaderboard.V1 request that sends the client's leaderboard user info plus an
 * integer limit for a list.
 */
using System;
using JalriNor.Network.Common.Attribute;
using JalriNor.Network.Common.Protocol;

namespace FenriNo.AppLogic.Leaderboard.Common.Protocol.V1
{
    [Serializable]
    [ZAttProtocolMessage("Leaderboard.V1")]
    public class ZClientListRequest : ZProtocolRequest
    {
        public ZLeaderboardUserInfo userInfo;
        public int limit;
    }
}
