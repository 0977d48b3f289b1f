/*
 * Root of every protocol message: it holds the transaction id, and equality and hash use only that
 * id.
 */
using System;

namespace JalriNor.Network.Common.Protocol
{
    [Serializable]
    public class ZProtocolMessage
    {
        public int transactionId;

        public override bool Equals(object obj)
        {
            bool result = false;

            var message = obj as ZProtocolMessage;
            if (message != null)
            {
                result = Equals(message);
            }

            return result;
        }

        /// <summary>
        /// The typed Equals overloads of derived classes reach this method through base.Equals, so
        /// every message comparison starts with transactionId.
        /// </summary>
        protected bool Equals(ZProtocolMessage other)
        {
            return transactionId == other.transactionId;
        }

        public override int GetHashCode()
        {
            return transactionId;
        }
    }
}
