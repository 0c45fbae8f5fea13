using System;
using System.Security.Cryptography;

namespace STLCompress
{
    /// <summary>
    /// A simple integer structure. Same as int, but can have custom methods
    /// </summary>
    public struct Integer
    {
        #region Public Fields
        /// <summary>
        /// Integer value
        /// </summary>
        public int Value;
        #endregion Public Fields

        #region Constructor
        /// <summary>
        /// Initializes a new instance of the <see cref="Integer"/> structure.
        /// </summary>
        /// <param name="val">Integer value.</param>
        public Integer(int val)
        {
            Value = val;
        }
        #endregion Constructor

        #region Public Methods
        /// <summary>
        /// Performs a deep copy of this instance.
        /// </summary>
        /// <returns>the copy of the current instance</returns>
        public Integer DeepCopy()
        {
            // A struct assignment already copies the single int field, so this returns a value
            // equal to the original that shares nothing with it.
            return new Integer(this.Value);
        }

        /// <summary>
        /// Checks the consistence of this instance.
        /// </summary>
        /// <returns>Always true</returns>
        public bool CheckConsistence()
        {
            // Every int value is a valid state for this struct, so there is nothing to check.
            return true;
        }
        #endregion Public Methods

        #region Overriden Methods
        /// <summary>
        /// Returns a <see cref="string"/> that represents the current <see cref="object"/>.
        /// </summary>
        /// <returns>
        /// A <see cref="string"/> that represents the current <see cref="object"/>.
        /// </returns>
        public override string ToString()
        {
            return "Integer: " + Value;
        }

        /// <summary>
        /// Determines if the specified values are equals
        /// </summary>
        /// <param name="a">A</param>
        /// <param name="b">B</param>
        /// <returns>Result</returns>
        /// <remarks>
        /// You should not use the object Equals! Instead of Equals(object) use == operator.
        /// </remarks>
        public static bool Equals(Object a, Object b)
        {
            // This returns false unless both arguments are Integer, so null or a boxed plain int
            // never matches. For example, Equals(new Integer(5), 5) is false.
            if (a is Integer && b is Integer)
            {
                if (((Integer)a).Value == ((Integer)b).Value) return true;
            }

            return false;
        }

        /// <summary>
        /// Determines whether the specified <see cref="object"/> is equal to the current <see cref="object"/>.
        /// </summary>
        /// <param name="obj">The object to compare with the current object.</param>
        /// <returns>true if the specified object is equal to the current <see cref="object"/>, otherwise false.</returns>
        public override bool Equals(Object obj)
        {
            // Boxes this instance and defers to the static rule, so obj must itself be an Integer
            // to compare equal.
            return Equals(this, obj);
        }

        /// <summary>
        /// Serves as a hash function for a particular type.
        /// </summary>
        /// <returns>A hash code for the current <see cref="object"/>.</returns>
        public override int GetHashCode()
        {
            // Equal values give equal hashes because the hash is the value itself.
            return Value;
        }
        #endregion Overriden Methods

        #region Implicit/Explicit Operators
        /// <summary>
        /// Performs an implicit conversion from <see cref="Integer"/> to <see cref="System.Int32"/>.
        /// </summary>
        /// <param name="i">The integer.</param>
        /// <returns>the inner value</returns>
        public static implicit operator int (Integer i)
        {
            return i.Value;
        }

        /// <summary>
        /// Performs an implicit conversion from <see cref="System.Int32"/> to <see cref="Integer"/>.
        /// </summary>
        /// <param name="i">The integer.</param>
        /// <returns>the wrapped value</returns>
        public static implicit operator Integer(int i)
        {
            return new Integer(i);
        }
        #endregion Implicit/Explicit Operators

        #region Operators
        /// <summary>
        /// Equality Operator
        /// </summary>
        /// <param name="a">A numeric value</param>
        /// <param name="b">A numeric value</param>
        /// <returns>True if the parameters are the same</returns>
        public static bool operator ==(Integer a, Integer b)
        {
            // Both operands are boxed into the static Equals. Since both are Integer, this reduces
            // to comparing Value.
            return Equals(a, b);
        }

        /// <summary>
        /// Unequal operator
        /// </summary>
        /// <param name="a">A numeric value</param>
        /// <param name="b">A numeric value</param>
        /// <returns>True if the parameters are different</returns>
        public static bool operator !=(Integer a, Integer b)
        {
            return !(a == b);
        }

        /// <summary>
        /// Prefix automatic increment
        /// </summary>
        /// <param name="a">A value</param>
        /// <returns>The same number incremented by one</returns>
        public static Integer operator ++(Integer a)
        {
            // Returns a new value rather than mutating the operand. In an unchecked context
            // int.MaxValue wraps to int.MinValue.
            return new Integer(a.Value + 1);
        }

        /// <summary>
        /// Prefix automatic decrement
        /// </summary>
        /// <param name="a">A value</param>
        /// <returns>The same number decremented by one</returns>
        public static Integer operator --(Integer a)
        {
            return new Integer(a.Value - 1);
        }

        /// <summary>
        /// Addition operator
        /// </summary>
        /// <param name="a">A numeric value</param>
        /// <param name="b">A numeric value</param>
        /// <returns>The sum</returns>
        public static Integer operator +(Integer a, Integer b)
        {
            return new Integer(a.Value + b.Value);
        }

        /// <summary>
        /// Substraction operator
        /// </summary>
        /// <param name="a">A numeric value</param>
        /// <param name="b">A numeric value</param>
        /// <returns>The Substraction</returns>
        public static Integer operator -(Integer a, Integer b)
        {
            return new Integer(a.Value - b.Value);
        }

        /// <summary>
        /// Product operator
        /// </summary>
        /// <param name="a">A numeric value</param>
        /// <param name="b">A numeric value</param>
        /// <returns>The Product</returns>
        public static Integer operator *(Integer a, Integer b)
        {
            // Overflow wraps in an unchecked context, for example 65536 * 65536 = 0.
            return new Integer(a.Value * b.Value);
        }

        /// <summary>
        /// Division operator
        /// </summary>
        /// <param name="a">A numeric value</param>
        /// <param name="b">A numeric value</param>
        /// <returns>The Division</returns>
        public static Integer operator /(Integer a, Integer b)
        {
            // A zero divisor throws DivideByZeroException. The quotient truncates toward zero, so
            // -7 / 2 = -3.
            return new Integer(a.Value / b.Value);
        }

        /// <summary>
        /// Module operator
        /// </summary>
        /// <param name="a">A numeric value</param>
        /// <param name="b">A numeric value</param>
        /// <returns>The module of division</returns>
        public static Integer operator %(Integer a, Integer b)
        {
            // The result takes the sign of the dividend, so -7 % 2 = -1.
            return new Integer(a.Value % b.Value);
        }

        /// <summary>
        /// Bit Shift operator
        /// </summary>
        /// <param name="a">A numeric value to be shifted</param>
        /// <param name="b">A numeric value to shift</param>
        /// <returns>The shiftted value. If value 'b' is negative, shifts in the opposite way</returns>
        public static Integer BitShift(Integer a, Integer b)
        {
            // Compares through the implicit int conversion. A zero shift falls to the right-shift
            // branch and shifts by 0, which leaves the value unchanged.
            if (b > 0)
            {
                // C# uses only the low 5 bits of the count, so shifting by 33 acts as shifting by
                // 1 (1 << 33 = 2).
                return new Integer(a.Value << b.Value);
            }
            else
            {
                // Right shift of int keeps the sign, so BitShift(-8, -1) = -4 and BitShift(8, -2)
                // = 2.
                return new Integer(a.Value >> (-b.Value));
            }
        }

        /// <summary>
        /// Power operator
        /// </summary>
        /// <param name="a">A numeric value</param>
        /// <param name="b">A numeric value</param>
        /// <returns>The power</returns>
        public static Integer Power(Integer a, Integer b)
        {
            // Math.Pow works in double, and the cast truncates toward zero. Negative exponents
            // therefore give 0 for bases above 1 (2^-1 = 0.5 becomes 0).
            return new Integer((int)Math.Pow(a.Value, b.Value));
        }
        #endregion Operators
    }
}
