using System;
using JalriNor.Network.Common.Protocol;

namespace JalriNor.Network.Service.SessionRecovery.Common.Protocol.V1
{
    /// <summary>
    /// Marked serializable like the other messages; it adds nothing to what ZProtocolRequest
    /// already carries.
    /// </summary>
    [Serializable]
    public class ZClientTryRecoverSessionRequest : ZProtocolRequest
    {
        public ZClientTryRecoverSessionRequest()
        {
            
        }
    }
}
