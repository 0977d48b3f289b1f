/*
 * Answer codes are small objects that wrap one integer, _privateCode, and compare by that value
 * alone. The non-generic base sets new instances to -2000. The generic layer is closed over the
 * concrete code class itself; it gives each such class its own static internalError and
 * forbiddenRequest instances and the value-based equality operators.
 */
using System;

namespace JalriNor.Network.Common.Protocol
{
    [Serializable]
    public class ZBaseAnsCode
    {
        protected const int _internalErrorCode = -2000;
        public int _privateCode;

        public ZBaseAnsCode()
        {
            _privateCode = _internalErrorCode;
        }
    }

    [Serializable]
    public class ZBaseAnsCode<TConcreteAnsCode> : ZBaseAnsCode where TConcreteAnsCode : ZBaseAnsCode<TConcreteAnsCode>, new()
    {
        static public readonly TConcreteAnsCode internalError;
        static public readonly TConcreteAnsCode forbiddenRequest;

        /// <summary>
        /// This runs once per concrete code class, so ZSimpleAnsCode.internalError and
        /// ZServerErrorNotification.AnsCode.internalError are separate objects of their own types
        /// that both hold -2000.
        /// </summary>
        static ZBaseAnsCode()
        {
            var internalError = new TConcreteAnsCode();
            internalError._privateCode = _internalErrorCode;
            ZBaseAnsCode<TConcreteAnsCode>.internalError = internalError;

            var forbiddenErrorAns = new TConcreteAnsCode();
            forbiddenErrorAns._privateCode = -2001;
            ZBaseAnsCode<TConcreteAnsCode>.forbiddenRequest = forbiddenErrorAns;
        }

        /// <summary>
        /// ReferenceEquals covers two nulls or the same object, and exactly one null gives false.
        /// Otherwise the codes are compared, so two distinct instances that both hold -2001 are
        /// equal.
        /// </summary>
        public static bool operator==(ZBaseAnsCode<TConcreteAnsCode> a, ZBaseAnsCode<TConcreteAnsCode> b)
        {
            bool result = false;
            if (ReferenceEquals(a, b))
            {
                result = true;
            }
            else if (((object)a == null) || ((object)b == null))
            {
                result = false;
            }
            else
            {
                result = a.Equals(b);
            }
            return result;
        }
        
        public static bool operator !=(ZBaseAnsCode<TConcreteAnsCode> a, ZBaseAnsCode<TConcreteAnsCode> b)
        {
            return !(a == b);
        }

        public override bool Equals(object obj)
        {
            bool result = false;

            var other = obj as ZBaseAnsCode<TConcreteAnsCode>;

            if (other == null)
            {
                result = false;
            }
            else
            {
                result = Equals(other);
            }

            return result;
        }

        protected bool Equals(ZBaseAnsCode<TConcreteAnsCode> other)
        {
            return _privateCode == other._privateCode;
        }

        /// <summary>
        /// The hash is the code itself, which keeps it consistent with Equals.
        /// </summary>
        public override int GetHashCode()
        {
            return _privateCode;
        }
    } 
}
