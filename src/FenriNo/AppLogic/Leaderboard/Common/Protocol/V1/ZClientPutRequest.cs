/*
 * Serializable Leaderboard.V1 put request whose one declared field is the client's leaderboard
 * user info.
 */
using System;
using JalriNor.Network.Common.Attribute;
using JalriNor.Network.Common.Protocol;

namespace FenriNo.AppLogic.Leaderboard.Common.Protocol.V1
{
    [Serializable]
    [ZAttProtocolMessage("Leaderboard.V1")]
    public class ZClientPutRequest : ZProtocolRequest
    {
        public ZLeaderboardUserInfo userInfo;
    }
}
