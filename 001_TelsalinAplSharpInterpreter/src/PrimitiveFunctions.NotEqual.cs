using Telsalin.AplSharp.Interpreter.Runtime;
using System;

namespace Telsalin.AplSharp.Interpreter
{
    internal static partial class PrimitiveFunctions
    {
        /// <summary>Implementation of APL's primitive ≠ function.</summary>
        /// <param name="left">The left argument; a missing left argument (monadic use) is a syntax error.</param>
        /// <param name="right">The right argument.</param>
        /// <returns>A boolean if both arguments are scalar, otherwise an <see cref="IAplArray"/>.</returns>
        public static dynamic NotEqual(object left, object right)
        {
            // Casting to dynamic picks the IsDefaultArgument overload from the runtime type of
            // left, so the missing-argument marker is caught before any comparison is attempted.
            if (IsDefaultArgument((dynamic)left))
            {
                throw new SyntaxErrorException();
            }
            // Both arguments are cast to dynamic so overload resolution happens at run time: two
            // arrays, array with scalar, or scalar with array each reach their own _NotEqual, and
            // two scalars fall through to the dynamic overload.
            return _NotEqual((dynamic)left, (dynamic)right);
        }

        /// <summary>The dyadic case of ≠.</summary>
        /// <param name="left">The left argument.</param>
        /// <param name="right">The right argument.</param>
        /// <returns>A boolean if both arguments are scalar, otherwise an <see cref="IAplArray"/>.</returns>
        private static dynamic _NotEqual(dynamic left, dynamic right)
        {
            // Only reached when neither argument matched an array overload; the scalar result of
            // Equal is negated.
            return !Equal(left, right);
        }

        /// <summary>The dyadic case of ≠ where both arguments are arrays.</summary>
        private static object _NotEqual(IAplArray left, IAplArray right)
        {
            // Each element pair goes back through the public NotEqual, so nested arrays are
            // dispatched again at every level.
            return ScalarDyadicExtend(new Func<object, object, object>(NotEqual), left, right);
        }

        /// <summary>The dyadic case of ≠ where the left argument is a scalar and the right argument is an array.</summary>
        private static object _NotEqual(dynamic left, IAplArray right)
        {
            return ScalarDyadicExtend(new Func<object, object, object>(NotEqual), left, right);
        }

        /// <summary>The dyadic case of ≠ where the left argument is an array and the right argument is a scalar.</summary>
        private static object _NotEqual(IAplArray left, dynamic right)
        {
            return ScalarDyadicExtend(new Func<object, object, object>(NotEqual), left, right);
        }
    }
}
