using System;
using Telsalin.AplSharp.Interpreter.Runtime;

namespace Telsalin.AplSharp.Interpreter
{
    internal static partial class PrimitiveFunctions
    {
        /// <summary>Implementation of APL's primitive = function.</summary>
        /// <param name="left">The left argument; a missing left argument (monadic use) is a syntax error.</param>
        /// <param name="right">The right argument.</param>
        /// <returns>A boolean if both arguments are scalar, otherwise an <see cref="IAplArray"/>.</returns>
        public static dynamic Equal(dynamic left, dynamic right)
        {
            if (IsDefaultArgument(left)) throw new SyntaxErrorException();
            // A char converts implicitly to int and double, so beside anything but an array it is
            // kept from the numeric overloads and compared as an object.
            if ((left is char && !(right is IAplArray)) || (right is char && !(left is IAplArray)))
                return _Equal((object)left, (object)right);
            // The dynamic arguments pick the _Equal overload from their runtime types.
            return _Equal(left, right);
        }

        private static bool _Equal(bool left, bool right)
        {
            return left == right;
        }

        /// <summary>
        /// Booleans count as 0 and 1 and are compared with the other number as doubles.
        /// </summary>
        private static bool _Equal(bool left, int right)
        {
            return _Equal(left ? 1d : 0d, (double)right);
        }

        private static bool _Equal(int left, bool right)
        {
            return _Equal((double)left, right ? 1d : 0d);
        }

        private static bool _Equal(bool left, double right)
        {
            return _Equal(left ? 1d : 0d, right);
        }

        private static bool _Equal(double left, bool right)
        {
            return _Equal(left, right ? 1d : 0d);
        }

        private static bool _Equal(int left, int right)
        {
            return left == right;
        }

        private static bool _Equal(int left, double right)
        {
            return _Equal((double)left, right);
        }

        private static bool _Equal(double left, int right)
        {
            return _Equal(left, (double)right);
        }

        private static bool _Equal(double left, double right)
        {
            return AplMath.TolerantlyEqual(left, right);
        }

        /// <summary>
        /// Reached when at least one side is not a number: two non-numbers are equal when they are
        /// the same value, and a number never equals a non-number.
        /// </summary>
        private static bool _Equal(object left, object right)
        {
            if (IsNumber((dynamic)left) || IsNumber((dynamic)right))
                return false;
            return Object.Equals(left, right);
        }

        private static object _Equal(IAplArray left, IAplArray right)
        {
            return ScalarDyadicExtend(new Func<object, object, object>(Equal), left, right);
        }

        private static object _Equal(object left, IAplArray right)
        {
            return ScalarDyadicExtend(new Func<object, object, object>(Equal), left, right);
        }

        private static object _Equal(IAplArray left, object right)
        {
            return ScalarDyadicExtend(new Func<object, object, object>(Equal), left, right);
        }
    }
}
