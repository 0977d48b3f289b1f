using System;
using JalriNor.Network.Common.Attribute;
using JalriNor.Network.Common.Protocol;

namespace JalriNor.Network.Service.SessionRecovery.Common.Protocol.V1
{
    /// <summary>
    /// Marked serializable like the other messages; it adds the token of the session to recover.
    /// </summary>
    [Serializable]
    [ZAttProtocolMessage("SessionRecovery.V1")]
    public class ZClientTryRecoverSessionRequest : ZProtocolRequest
    {
        public string sessionToken;

        public ZClientTryRecoverSessionRequest()
        {
            
        }
    }
}
