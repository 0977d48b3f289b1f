/*
 * An error notification that holds a numeric answer code and a text message. Its nested AnsCode
 * adds four negative codes to the internalError (-2000) and forbiddenRequest (-2001) codes that
 * every ZBaseAnsCode subclass gets. Equality compares the transaction id, the code value and the
 * message.
 */
using System;
using JalriNor.Network.Common.Attribute;
using JalriNor.Network.Common.Protocol;

namespace JalriNor.Network.Common.Protocol.General
{
    [Serializable]
    [ZAttProtocolMessage("General")]
    public class ZServerErrorNotification : ZProtocolNotification
    {
        [Serializable]
        public class AnsCode : ZBaseAnsCode<AnsCode>
        {
            /// <summary>
            /// Codes are matched by value, not by instance, so a received AnsCode with _privateCode
            /// -1002 equals this field after deserialization.
            /// </summary>
            public static readonly AnsCode wrongMessageReceived = new AnsCode() {_privateCode = -1002};
            public static readonly AnsCode wrongParameters = new AnsCode() {_privateCode = -1003};
            public static readonly AnsCode unexpectedResponse = new AnsCode() {_privateCode = -1005};
            public static readonly AnsCode requestTimeout = new AnsCode() {_privateCode = -1006};
        }

        public AnsCode responseAnsCode;
        public string errorMessage;

        public override bool Equals(object obj)
        {
            bool result = false;

            var message = obj as ZServerErrorNotification;
            if (message != null)
            {
                result = Equals(message);
            }

            return result;
        }

        protected bool Equals(ZServerErrorNotification other)
        {
            // Static object.Equals handles a null code on either side before it defers to AnsCode
            // equality, which compares only _privateCode.
            return base.Equals(other) && Equals(responseAnsCode, other.responseAnsCode) && string.Equals(errorMessage, other.errorMessage);
        }

        public override int GetHashCode()
        {
            unchecked
            {
                var hashCode = base.GetHashCode();
                hashCode = (hashCode*397) ^ (responseAnsCode != null ? responseAnsCode.GetHashCode() : 0);
                hashCode = (hashCode*397) ^ (errorMessage != null ? errorMessage.GetHashCode() : 0);
                return hashCode;
            }
        }
    }
}
