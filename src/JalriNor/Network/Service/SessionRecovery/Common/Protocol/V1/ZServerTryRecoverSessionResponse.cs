/*
 * Defines the serializable reply to a recovery attempt, tagged for SessionRecovery.V1: an updated
 * token string plus a nested result code type with three predefined values.
 */
using System;
using JalriNor.Network.Common.Attribute;
using JalriNor.Network.Common.Protocol;

namespace JalriNor.Network.Service.SessionRecovery.Common.Protocol.V1
{
    [Serializable]
    [ZAttProtocolMessage("SessionRecovery.V1")]
    public class ZServerTryRecoverSessionResponse : ZProtocolResponse<ZServerTryRecoverSessionResponse.AnsCode>
    {
        public string updatedSessionToken;

        public ZServerTryRecoverSessionResponse()
        {

        }

        /// <summary>
        /// AnsCode passes itself as the type argument to ZBaseAnsCode.
        /// </summary>
        [Serializable]
        public class AnsCode : ZBaseAnsCode<ZServerTryRecoverSessionResponse.AnsCode>
        {
            public static readonly AnsCode recoveredSuccessfully;
            public static readonly AnsCode wrongParameters;
            public static readonly AnsCode recoveringFailed;

            public AnsCode()
            {

            }

            /// <summary>
            /// Runs once, before the type is first used, so the three shared codes are filled
            /// before any reader sees them; each sets the inherited _privateCode through an object
            /// initializer.
            /// </summary>
            static AnsCode()
            {
                recoveredSuccessfully = new AnsCode { _privateCode = 1002 };
                wrongParameters = new AnsCode { _privateCode = -1003 };
                recoveringFailed = new AnsCode { _privateCode = -1008 };
            }
        }
    }
}
