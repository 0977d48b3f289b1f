/*
 * Carries one purchase record from client to server as the V1 verification request, under the same
 * protocol message name as the response type.
 */
using System;
using JalriNor.Network.Common.Attribute;
using JalriNor.Network.Common.Protocol;

namespace JalriNor.Network.Service.PurchaseVerification.Common.Protocol.V1
{
    public enum ZPurchaseVerificationMode
    {
        Sandbox = 0,
        Production = 1
    }

    [Serializable]
    public class ZPurchaseVerificationInfo
    {
        /// <summary>
        /// Left unset, this field takes the enum's zero value, which is Sandbox.
        /// </summary>
        public ZPurchaseVerificationMode mode;
        public string storeId = null;
        public string transactionId = null;
        public string receipt = null;

        public string bundleId = null;

        public string productId = null;
        public string productAlias = null;
    }

    [Serializable]
    [ZAttProtocolMessage("PurchaseVerification.V1")]
    public class ZClientPurchaseVerificationRequest : ZProtocolRequest
    {
        public ZPurchaseVerificationInfo purchase;

    }
}
