using System;
using JalriNor.Network.Common.Attribute;
using JalriNor.Network.Common.Protocol;

namespace FenriNo.AppLogic.Time.Common.Protocol.V1
{
    /// <summary>
    /// Asks the server for its clock. clientTime (Unix milliseconds, UTC) comes back unchanged in
    /// the answer, so the client can measure the round trip.
    /// </summary>
    [Serializable]
    [ZAttProtocolMessage("Time.V1")]
    public class ZClientSyncTimeRequest : ZProtocolRequest
    {
        public long clientTime;
    }
}
