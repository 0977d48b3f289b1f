/*
 * Serializable Leaderboard.V1 put reply that declares no payload fields; its answer codes are
 * typed by the nested AnsCode.
 */
using System;
using JalriNor.Network.Common.Attribute;
using JalriNor.Network.Common.Protocol;

namespace FenriNo.AppLogic.Leaderboard.Common.Protocol.V1
{
    [Serializable]
    [ZAttProtocolMessage("Leaderboard.V1")]
    public class ZServerPutResponse : ZProtocolResponse<ZServerPutResponse.AnsCode>
    {
        [Serializable]
        public class AnsCode : ZBaseAnsCode<AnsCode>
        {
            /// <summary>
            /// Ok uses private code 1000, the same value as the list reply's ok.
            /// </summary>
            public static readonly AnsCode ok = new AnsCode {_privateCode = 1000};
        }
    }
}
