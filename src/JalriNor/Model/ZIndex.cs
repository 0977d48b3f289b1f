using System;

namespace JalriNor.Model
{
    /// <summary>
    /// Column and row of a cell in a grid. Two indexes with the same x and y are equal.
    /// </summary>
    public struct ZIndex : IEquatable<ZIndex>
    {
        public int x;
        public int y;

        public ZIndex(int x, int y)
        {
            this.x = x;
            this.y = y;
        }

        public bool Equals(ZIndex other)
        {
            return x == other.x && y == other.y;
        }

        public override bool Equals(object obj)
        {
            return obj is ZIndex && Equals((ZIndex)obj);
        }

        public override int GetHashCode()
        {
            return (x * 397) ^ y;
        }

        public override string ToString()
        {
            return string.Format("({0}, {1})", x, y);
        }
    }
}
