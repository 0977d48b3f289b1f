/*
 * Serializable Leaderboard.V1 list reply that carries user records, with its answer codes typed by
 * the nested AnsCode class.
 */
using System;
using JalriNor.Network.Common.Attribute;
using JalriNor.Network.Common.Protocol;
using System.Collections.Generic;

namespace FenriNo.AppLogic.Leaderboard.Common.Protocol.V1
{
    [Serializable]
    [ZAttProtocolMessage("Leaderboard.V1")]
    public class ZServerListResponse : ZProtocolResponse<ZServerListResponse.AnsCode>
    {
        public List<ZLeaderboardUserInfo> results;

        public ZServerListResponse()
        {
            // Results start empty rather than null.
            results = new List<ZLeaderboardUserInfo>();
        }

        [Serializable]
        public class AnsCode : ZBaseAnsCode<AnsCode>
        {
            /// <summary>
            /// Shared ok instance, identified by private code 1000.
            /// </summary>
            public static readonly AnsCode ok = new AnsCode {_privateCode = 1000};
        }
    }
}
