/*
 * A serializable min/max pair with a static factory, a member-wise copy and a hash that mixes both
 * bounds.
 */
using System;
using System.Collections.Generic;

namespace FenriNo.Settings.Core
{
    [Serializable]
    public class ZRange<TValue> : ZIClonable<ZRange<TValue>>
    {
        public TValue min;
        public TValue max;

        public ZRange()
        {

        }

        public static ZRange<TValue> Create(TValue min, TValue max)
        {
            return new ZRange<TValue> { min = min, max = max };
        }

        public ZRange<TValue> Clone()
        {
            // For a reference TValue the bounds are copied as references, so the clone shares them
            // with the original.
            var other = new ZRange<TValue> { min = this.min, max = this.max };
            return other;
        }

        public override int GetHashCode()
        {
            // The min hash is multiplied by 397 before the XOR, so the order of the bounds affects
            // the result. With ints, min 2 and max 5 give 794 ^ 5 = 799.
            return EqualityComparer<TValue>.Default.GetHashCode(this.min) * 397 ^ EqualityComparer<TValue>.Default.GetHashCode(this.max);
        }
    }
}
