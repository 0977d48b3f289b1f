/*
 * Integer 3D vector with value equality and hashing over x, y and z, arithmetic operators that
 * return new instances, and a mapping between ZDirection values and unit steps. GetDirection uses
 * VectorFromDirection and value Equals to find the direction whose step matches the difference of
 * two vectors. The one and zero properties build a new object on every read, so callers may mutate
 * what they get.
 */
using System;

namespace FenriNo.Settings.Core
{
    [Serializable]
    public class ZVector3 : ZIClonable<ZVector3>
    {
        public int x;
        public int y;
        public int z;

        /// <summary>
        /// Copies the components of vector; a null argument throws NullReferenceException.
        /// </summary>
        public ZVector3(ZVector3 vector)
        {
            this.x = vector.x;
            this.y = vector.y;
            this.z = vector.z;
        }

        public ZVector3(int x, int y, int z)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        public ZVector3()
        {
        }

        public static ZVector3 one
        {
            get { return new ZVector3 { x = 1, y = 1, z = 1 }; }
        }

        public static ZVector3 zero
        {
            get { return new ZVector3 { x = 0, y = 0, z = 0 }; }
        }

        /// <summary>
        /// Only x or y changes, by one; z, and any direction value not listed, stay at zero. For
        /// example, Left gives (-1,0,0).
        /// </summary>
        public static ZVector3 VectorFromDirection(ZDirection direction)
        {
            ZVector3 result = zero;
            
            if (direction == ZDirection.Left)
            {
                result.x += -1;
            }
            else if (direction == ZDirection.Right)
            {
                result.x += 1;
            }
            else if (direction == ZDirection.Down)
            {
                result.y += -1;
            }
            else if (direction == ZDirection.Up)
            {
                result.y += 1;
            }
            
            return result;
        }

        /// <summary>
        /// Returns the first ZDirection, in enum order, whose unit step equals secondVector -
        /// firstVector, or Down when none matches. Moves longer than one cell, diagonal moves and
        /// any nonzero z never match. For example, going from (2,3,0) to (3,3,0) gives the
        /// difference (1,0,0), which matches Right.
        /// </summary>
        public static ZDirection GetDirection(ZVector3 firstVector, ZVector3 secondVector)
        {
            ZDirection result = ZDirection.Down;
            ZVector3 moveVector = secondVector - firstVector;

            Array directionsArray = Enum.GetValues(typeof(ZDirection));
            
            foreach (ZDirection value in directionsArray)
            {
                ZVector3 vector = ZVector3.VectorFromDirection(value);
                
                // Each step is a new instance, so this must compare components rather than
                // references.
                if (vector.Equals(moveVector))
                {
                    result = value;
                    break;
                }
            }
            
            return result;
        }

        public ZVector3 Clone()
        {
            return new ZVector3
            {
                x = this.x,
                y = this.y,
                z = this.z
            };
        }

        /// <summary>
        /// The + and - operators need non-null operands and leave both operands unchanged.
        /// </summary>
        public static ZVector3 operator +(ZVector3 v1, ZVector3 v2)
        {
            return new ZVector3
            {
                x = v1.x + v2.x,
                y = v1.y + v2.y,
                z = v1.z + v2.z
            };
        }

        public static ZVector3 operator -(ZVector3 v1, ZVector3 v2)
        {
            return new ZVector3
            {
                x = v1.x - v2.x,
                y = v1.y - v2.y,
                z = v1.z - v2.z
            };
        }

        /// <summary>
        /// Two nulls are equal and one null is not; otherwise the components are compared.
        /// ReferenceEquals is used so the null checks don't re-enter this operator.
        /// </summary>
        public static bool operator ==(ZVector3 x, ZVector3 y)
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

        public static bool operator !=(ZVector3 x, ZVector3 y)
        {
            return !(x == y);
        }

        public override bool Equals(object obj)
        {
            Boolean result = false;
            
            ZVector3 compared = obj as ZVector3;
            
            // This == goes through the overloaded operator, which is true here only when obj was
            // null or not a ZVector3.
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
        /// Assumes other is non-null; the public paths check for null before calling.
        /// </summary>
        protected bool Equals(ZVector3 other)
        {
            return this.x == other.x && this.y == other.y && this.z == other.z;
        }

        public override int GetHashCode()
        {
            // Folds x, y and z by multiplying by 397 and then XOR, since * binds tighter than ^.
            // For (1,2,3): 397 ^ 2 = 399, then 399 * 397 = 158403 and 158403 ^ 3 = 158400. Large
            // components overflow silently in the default unchecked context.
            int result = this.x;
            result = result * 397 ^ this.y;
            result = result * 397 ^ this.z;
            return result;
        }

        public override String ToString()
        {
            // Formats as (x,y,z) without spaces, for example (1,-2,0).
            return string.Format("({0},{1},{2})", x, y, z);
        }
    }
}
