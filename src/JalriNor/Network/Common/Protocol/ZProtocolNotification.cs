/*
 * Base for notifications. It adds no fields, so equality is the transaction-id check of
 * ZProtocolMessage limited to other notifications; Equals(object) returns false for a request with
 * the same id.
 */
using System;

namespace JalriNor.Network.Common.Protocol
{
    [Serializable]
    public class ZProtocolNotification : ZProtocolMessage
    {
        public override bool Equals(object obj)
        {
            bool result = false;

            var message = obj as ZProtocolNotification;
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

        protected bool Equals(ZProtocolNotification other)
        {
            return base.Equals(other);
        }
    }
}
