using System;
using JalriNor.Network.Common.Attribute;
using JalriNor.Network.Common.Protocol;

namespace FenriNo.AppLogic.Settings.Common.Protocol.V1
{
    /// <summary>
    /// Asks whether the settings changed since the version the client holds (-1 when it holds
    /// none).
    /// </summary>
    [Serializable]
    [ZAttProtocolMessage("Settings.V1")]
    public class ZClientSyncSettingsRequest : ZProtocolRequest
    {
        public long version;
    }
}
