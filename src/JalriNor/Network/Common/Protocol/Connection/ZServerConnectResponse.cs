using System;
using JalriNor.Network.Common.Attribute;

namespace JalriNor.Network.Common.Protocol.Connection
{
    /// <summary>
    /// Server answer to ZClientConnectRequest. On ok it names the session the server opened for
    /// this connection; a client whose protocols the server does not serve gets wrongParameters.
    /// </summary>
    [Serializable]
    [ZAttProtocolMessage("Connection")]
    public class ZServerConnectResponse : ZProtocolResponse<ZServerConnectResponse.AnsCode>
    {
        [Serializable]
        public class AnsCode : ZBaseAnsCode<AnsCode>
        {
            public static readonly AnsCode ok = new AnsCode { _privateCode = 1000 };
            public static readonly AnsCode wrongParameters = new AnsCode { _privateCode = -1003 };
        }

        [ZAttOptionalField]
        public string sessionId;
    }
}
