/*
 * Base for requests. It adds no fields, so Equals(object) accepts only other requests and then
 * compares transaction ids, and the hash is the id.
 */
using System;

namespace JalriNor.Network.Common.Protocol
{
    [Serializable]
    public class ZProtocolRequest : ZProtocolMessage
    {
        public override bool Equals(object obj)
        {
            bool result = false;

            var message = obj as ZProtocolRequest;
            if (message != null)
            {
                result = Equals(message);
            }

            return result;
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        protected bool Equals(ZProtocolRequest other)
        {
            return base.Equals(other);
        }
    } 
}
