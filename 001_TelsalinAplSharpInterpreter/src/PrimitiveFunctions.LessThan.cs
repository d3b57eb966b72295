/*
 * Implements APL's dyadic less-than over scalars and arrays. The public LessThan checks both
 * arguments, then uses dynamic dispatch to pick a _LessThan overload from their runtime types.
 * Booleans become 1.0 or 0.0, and every numeric pair ends in the tolerant double comparison. Array
 * arguments go to ScalarDyadicExtend with LessThan as the item function, so each item pair goes
 * back through the same checks.
 */
using System;
using Telsalin.AplSharp.Interpreter.Runtime;

namespace Telsalin.AplSharp.Interpreter
{
    static internal partial class PrimitiveFunctions
    {
        /// <summary>
        /// Dyadic APL Less Than: compares all items in two values and returns an array of 1 or 0.
        /// </summary>
        /// <param name="left">a scalar or array value.</param>
        /// <param name="right">a scalar or array value.</param>
        /// <returns>Returns an array of 1 or 0.</returns>
        public static object LessThan(dynamic left, dynamic right)
        {
            // Checked before the type test, so a missing left argument raises a syntax error
            // rather than a domain error.
            if (IsDefaultArgument(left)) throw new SyntaxErrorException();

            if ((IsNumber(left) || IsArray(left)) && (IsNumber(right) || IsArray(right)))
            {
                // Because left is dynamic, the overload is chosen at run time; an int pair has no
                // overload of its own and binds to the double one by implicit conversion.
                return _LessThan(left, right);
            }

            throw new DomainErrorException();
        }

        private static bool _LessThan(bool left, bool right)
        {
            // Only false < true holds, matching 0 < 1.
            return !left && right;
        }

        private static bool _LessThan(int left, bool right)
        {
            if (right)
                return _LessThan((double)left, 1.0);
            else return _LessThan((double)left, 0.0);
        }

        private static bool _LessThan(bool left, int right)
        {
            if (left)
                return _LessThan(1.0, (double)right);
            else return _LessThan(0.0, (double)right);
        }

        private static bool _LessThan(double left, bool right)
        {
            if (right)
                return _LessThan(left, 1.0);
            else return _LessThan(left, 0.0);
        }

        private static bool _LessThan(bool left, double right)
        {
            if (left)
                return _LessThan(1.0, right);
            else return _LessThan(0.0, right);
        }

        private static bool _LessThan(double left, double right)
        {
            // Values that are tolerantly equal yield false even when left is slightly smaller, so
            // rounding noise never reports less-than.
            if (AplMath.TolerantlyEqual(left, right)) return false;
            return left < right;
        }

        private static object _LessThan(IAplArray left, IAplArray right)
        {
            // Passing the public LessThan means nested items are checked again and dispatched
            // again at each level.
            return ScalarDyadicExtend(new Func<object, object, object>(LessThan), left, right);
        }

        private static object _LessThan(dynamic left, IAplArray right)
        {
            return ScalarDyadicExtend(new Func<object, object, object>(LessThan), left, right);
        }

        private static object _LessThan(IAplArray left, dynamic right)
        {
            return ScalarDyadicExtend(new Func<object, object, object>(LessThan), left, right);
        }

    }
}
