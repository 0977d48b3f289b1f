/*
 * Generic base for responses that pairs the transaction id with an answer code of one concrete
 * ZBaseAnsCode class and an error text. The error text is marked ZAttOptionalField, which the
 * protobuf serializer turns into a non-required member. Equality checks the id, then the code,
 * then the text, and stops at the first mismatch.
 */
using System;
using JalriNor.Network.Common.Attribute;

namespace JalriNor.Network.Common.Protocol
{
    [Serializable]
    public class ZProtocolResponse<TResponseCode> : ZProtocolMessage 
        where TResponseCode : ZBaseAnsCode<TResponseCode>, new()
    {
        public TResponseCode ansCode;

        [ZAttOptionalField]
        public string errorMessage;

        public override bool Equals(object obj)
        {
            bool result = false;

            var message = obj as ZProtocolResponse<TResponseCode>;
            if (message != null)
            {
                result = Equals(message);
            }

            return result;
        }

        public override int GetHashCode()
        {
            unchecked
            {
                var hashCode = base.GetHashCode();
                hashCode = (hashCode*397) ^ (ansCode != null ? ansCode.GetHashCode() : 0);
                hashCode = (hashCode*397) ^ (errorMessage != null ? errorMessage.GetHashCode() : 0);
                return hashCode;
            }
        }

        /// <summary>
        /// Codes compare by value: both null is a match, exactly one null is not, and two non-null
        /// codes match when their _privateCode values agree. errorMessage then needs ordinal
        /// equality, with two nulls counting as equal.
        /// </summary>
        protected bool Equals(ZProtocolResponse<TResponseCode> other)
        {
            bool result = base.Equals(other);

            if (result)
            {
                if (ansCode != null && other.ansCode != null)
                {
                    result = ansCode.Equals(other.ansCode);
                }
                else if (ansCode == null && other.ansCode == null)
                {
                    result = true;
                }
                else
                {
                    result = false;
                }

                if (result)
                {
                    result = string.Equals(errorMessage, other.errorMessage);
                }
            }

            return result;
        }
    } 
}
