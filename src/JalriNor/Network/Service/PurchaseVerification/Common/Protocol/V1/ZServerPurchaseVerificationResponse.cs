/*
 * Declares the V1 verification reply, whose result is typed by its own nested answer-code class
 * with three fixed static instances.
 */
using System;
using JalriNor.Network.Common.Attribute;
using JalriNor.Network.Common.Protocol;

namespace JalriNor.Network.Service.PurchaseVerification.Common.Protocol.V1
{
    [Serializable]
    [ZAttProtocolMessage("PurchaseVerification.V1")]
    public class ZServerPurchaseVerificationResponse : ZProtocolResponse<ZServerPurchaseVerificationResponse.AnsCode>
    {
        [Serializable]
        public class AnsCode : ZBaseAnsCode<AnsCode>
        {
            /// <summary>
            /// Success is the only positive code here; both failure codes are negative, and the
            /// instances differ only by their private code.
            /// </summary>
            public static readonly AnsCode ok = new AnsCode { _privateCode = 1000 };
            public static readonly AnsCode cannotBeVerified = new AnsCode { _privateCode = -1004 };
            public static readonly AnsCode wrongParameters = new AnsCode { _privateCode = -1003 };
        }
    }
}
