/*
 * Computes the APL residue, the remainder of the right argument divided by the left. A call with a
 * default left argument goes to Magnitude instead. Otherwise dynamic dispatch picks a typed
 * _Residue overload: bools are promoted to int or double, and arrays go to ScalarDyadicExtend,
 * which is handed Residue itself. Non-numeric operands raise DomainErrorException.
 */
using System;
using Telsalin.AplSharp.Interpreter.Runtime;

namespace Telsalin.AplSharp.Interpreter
{
    static partial class PrimitiveFunctions
    {
        #region Residue

        public static dynamic Residue(dynamic left, dynamic right)
        {
            if (IsDefaultArgument(left))
                return Magnitude(right);
            else if ((IsNumber(left) || IsArray(left)) && (IsNumber(right) || IsArray(right)))
                return _Residue(left, right);
            else
                throw new DomainErrorException();
        }

        public static bool _Residue(bool left, bool right)
        {
            // Matches the int rule: divisor 1 leaves no remainder, and divisor 0 returns the right
            // argument unchanged.
            if (left)
                return false;
            else if (right)
                return true;
            else // both false
                return false;
        }

        public static int _Residue(bool left, int right) { return _Residue(left ? 1 : 0, right); }
        public static int _Residue(int left, bool right) { return _Residue(left, right ? 1 : 0); }
        public static double _Residue(bool left, double right) { return _Residue(left ? 1.0 : 0.0, right); }
        public static double _Residue(double left, bool right) { return _Residue(left, right ? 1.0 : 0.0); }

        public static int _Residue(int left, int right)
        {
            // A zero divisor gives back the right argument, so 0|7 is 7 rather than a
            // divide-by-zero fault.
            if (left == 0) // whole number division by zero
                return right;
            return AplMath.Modulo(right, left);
        }

        public static double _Residue(double left, double right)
        {
            if (left == 0.0) // floating point division by zero
                return right;
            // Example: 0.3/0.1 is 2.9999999999999996; if that lies within IntegerTolerance of a
            // whole number, the result is 0.0 rather than a tiny or near-0.1 remainder.
            var d = right / left; // divide first, then test whether the quotient is whole
            if (AplMath.IsIntegralWithin(d, AplMath.IntegerTolerance))
                return 0.0; // -0.0 is mathematically same as 0.0, so we return 0.0 even if d for example is -0.0
            else
                return AplMath.Modulo(right, left);
        }

        public static dynamic _Residue(IAplArray left, dynamic right)
        {
            return ScalarDyadicExtend((Func<dynamic, dynamic, dynamic>)Residue, left, right);
        }

        public static dynamic _Residue(dynamic left, IAplArray right)
        {
            return ScalarDyadicExtend((Func<dynamic, dynamic, dynamic>)Residue, left, right);
        }

        public static dynamic _Residue(IAplArray left, IAplArray right)
        {
            return ScalarDyadicExtend((Func<dynamic, dynamic, dynamic>)Residue, left, right);
        }
        #endregion
    }
}
