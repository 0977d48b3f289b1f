using System;
using JalriNor.Network.Common.Attribute;
using JalriNor.Network.Common.Protocol;

namespace FenriNo.AppLogic.Time.Common.Protocol.V1
{
    /// <summary>
    /// The server's clock when it answered, in Unix milliseconds (UTC), with the clientTime of the
    /// request it answers.
    /// </summary>
    [Serializable]
    [ZAttProtocolMessage("Time.V1")]
    public class ZServerSyncTimeResponse : ZProtocolResponse<ZSimpleAnsCode>
    {
        public long clientTime;

        public long serverTime;
    }
}
