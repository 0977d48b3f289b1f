/*
 * A value paired with a float weight, which can be cloned and hashed.
 */
using System;
using System.Collections.Generic;

namespace FenriNo.Settings.Core
{
    [Serializable]
    public class ZWeightValue<TValue> : ZIClonable<ZWeightValue<TValue>>
    {
        public TValue value;
        public float weight;

        public ZWeightValue<TValue> Clone()
        {
            // The value is assigned, not cloned, so a reference-type value is shared by the
            // original and the clone.
            ZWeightValue<TValue> clone = new ZWeightValue<TValue>
            {
                value = value,
                weight = weight,
            };
            return clone;
        }

        public override int GetHashCode()
        {
            // The hash of value is multiplied by 397 and XORed with the hash of weight; for
            // example, a value hash of 2 gives 794 ^ weight hash.
            int hashCode = EqualityComparer<TValue>.Default.GetHashCode(value);
            hashCode = (hashCode * 397) ^ weight.GetHashCode();
            return hashCode;
        }
    }
}
