using System;
using System.Collections.Generic;
using JalriNor.Network.Common.Attribute;
using JalriNor.Network.Common.Protocol;

namespace FenriNo.AppLogic.Settings.Common.Protocol.V1
{
    /// <summary>
    /// Answer to ZClientSyncSettingsRequest. upToDate when the client's version is the server's;
    /// otherwise needUpdate with the server's version and, per settings bundle key, the url the
    /// bundle is downloaded from.
    /// </summary>
    [Serializable]
    [ZAttProtocolMessage("Settings.V1")]
    public class ZServerSyncSettingsResponse : ZProtocolResponse<ZServerSyncSettingsResponse.Ans>
    {
        [Serializable]
        public class Ans : ZBaseAnsCode<Ans>
        {
            public static readonly Ans upToDate = new Ans { _privateCode = 1000 };
            public static readonly Ans needUpdate = new Ans { _privateCode = 1001 };
        }

        public long version;

        [ZAttOptionalField]
        public Dictionary<string, string> filesToUpdate;

        public ZServerSyncSettingsResponse()
        {
            filesToUpdate = new Dictionary<string, string>();
        }
    }
}
