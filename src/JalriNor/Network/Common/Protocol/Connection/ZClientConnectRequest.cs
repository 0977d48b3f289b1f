/*
 * A connect request that carries the client's protocol names, message names and version string.
 * Equality joins the transaction-id check of ZProtocolRequest with an order-sensitive comparison
 * of both lists, and the hash uses the same 397 multiply-xor chain as the other messages.
 */
using System;
using JalriNor.Network.Common.Protocol;
using JalriNor.Network.Common.Attribute;
using System.Collections.Generic;
using System.Linq;

namespace JalriNor.Network.Common.Protocol.Connection
{
    [Serializable]
    [ZAttProtocolMessage("Connection")]
    public class ZClientConnectRequest : ZProtocolRequest
    {
        public List<string> protocols;
        public List<string> messages;
        public string clientVersion;

        /// <summary>
        /// Both lists start empty because Equals passes them to SequenceEqual, which throws on a
        /// null list.
        /// </summary>
        public ZClientConnectRequest()
        {
            protocols = new List<string>();
            messages = new List<string>();
        }

        public override bool Equals(object obj)
        {
            bool result = false;

            var message = obj as ZClientConnectRequest;
            if (message != null)
            {
                result = Equals(message);
            }

            return result;
        }

        protected bool Equals(ZClientConnectRequest other)
        {
            // The lists must match element by element in the same order, so ["a","b"] differs from
            // ["b","a"]; clientVersion uses ordinal string equality, and two nulls count as equal.
            return base.Equals(other) && protocols.SequenceEqual(other.protocols) && messages.SequenceEqual(other.messages) && string.Equals(clientVersion, other.clientVersion);
        }

        public override int GetHashCode()
        {
            unchecked
            {
                var hashCode = base.GetHashCode();
                hashCode = (hashCode*397) ^ (protocols != null ? protocols.GetHashCode() : 0);
                hashCode = (hashCode*397) ^ (messages != null ? messages.GetHashCode() : 0);
                hashCode = (hashCode*397) ^ (clientVersion != null ? clientVersion.GetHashCode() : 0);
                return hashCode;
            }
        }
    }
}
