/*
 * Gives ids value equality over their string value, so two separate instances with the same text
 * compare equal and hash alike for use as dictionary keys. The == operator handles nulls itself
 * and passes two non-null ids to Equals, which compares the strings. New ids come from the
 * provider's current instance.
 */
using System;

namespace FenriNo.Settings.Core
{
    [Serializable]
    public partial class ZGameplayId
    {
        public String value;

        public ZGameplayId()
        {
        }

        public static ZGameplayId newId
        {
            // Every read of this property asks the provider for a new id, so reading it twice
            // yields two ids.
            get { return ZGameplayIdProvider.current.GetNewId(); }
        }

        /// <summary>
        /// Compares by value; two nulls are equal, and two ids with null value also compare equal.
        /// </summary>
        public static bool operator ==(ZGameplayId x, ZGameplayId y)
        {
            Boolean result = false;
            if (Object.ReferenceEquals(x, null))
            {
                if (Object.ReferenceEquals(y, null))
                    result = true;
                else
                    result = false;
            }
            else
            {
                if (!Object.ReferenceEquals(y, null))
                    result = x.Equals(y);
                else
                    result = false;
            }
            return result;
        }

        public static bool operator !=(ZGameplayId x, ZGameplayId y)
        {
            return !(x == y);
        }

        public override bool Equals(object obj)
        {
            Boolean result = false;

            ZGameplayId compared = obj as ZGameplayId;

            // This calls the overloaded ==, which never recurses here: a null right side is
            // settled by the reference checks before Equals is reached.
            if (compared == null)
            {
                result = false;
            }
            else
            {
                result = Equals(compared);
            }
            return result;
        }

        /// <summary>
        /// Requires a non-null other; both callers rule out null before calling.
        /// </summary>
        protected bool Equals(ZGameplayId other)
        {
            return String.Equals(value, other.value);
        }

        public override int GetHashCode()
        {
            // Null value hashes to 0, matching Equals that treats two null values as equal.
            return (value != null ? value.GetHashCode() : 0);
        }
    }
}
