using System;
using System.Linq.Expressions;
using Telsalin.AplSharp.Interpreter.Runtime;
using System.Diagnostics.CodeAnalysis;

namespace Telsalin.AplSharp.Interpreter
{
    /// <summary>
    /// This class implements the core APL primitives that operate
    /// on two scalar operands.
    /// </summary>
    internal static partial class PrimitiveFunctions
    {
        /// <summary>
        /// Implement the "greater than or equal to" function.
        /// </summary>
        /// <param name="left">The left operand</param>
        /// <param name="right">The right operand</param>
        /// <returns>1 if <c>left&gt;=right</c>; otherwise 0.</returns>
        public static object GreaterThanOrEqual(dynamic left, dynamic right)
        {
            // Used with only one argument, this function has no meaning, so a default left
            // argument is a syntax error.
            if (IsDefaultArgument(left)) throw new SyntaxErrorException();
            // Because both arguments are dynamic, the runtime picks the _GreaterThanOrEqual
            // overload from the actual argument types, so any IAplArray argument goes to a
            // ScalarDyadicExtend overload.
            return _GreaterThanOrEqual(left, right);
        }

        private static object _GreaterThanOrEqual(dynamic left, dynamic right)
        {
            dynamic result = GreaterThan(left, right);
            // The dynamic || only calls Equal when GreaterThan's result is not already true, and
            // then it yields that result unchanged.
            return result || Equal(left, right);
        }

        // This overload is necessary to get the
        // argument shape extension semantics right.
        private static object _GreaterThanOrEqual(IAplArray left, IAplArray right)
        {
            // Each element pair goes back through the public GreaterThanOrEqual, so nested arrays
            // are extended again and checked for a default left argument.
            return ScalarDyadicExtend(GreaterThanOrEqual,left,right);
        }

        private static object _GreaterThanOrEqual(dynamic left, IAplArray right)
        {
            return ScalarDyadicExtend(new Func<object, object, object>(GreaterThanOrEqual), left, right);
        }

        private static object _GreaterThanOrEqual(IAplArray left, dynamic right) { 
            return ScalarDyadicExtend(new Func<object, object, object>(GreaterThanOrEqual), left, right); 
        }

        /// <summary>
        /// Implements the Right function.
        /// </summary>
        /// <param name="left">The left argument (ignored)</param>
        /// <param name="right">The right operand</param>
        /// <returns><paramref name="right"/>.</returns>
        public static object Right(dynamic left, dynamic right)
        {
            return right;
        }

        /// <summary>
        /// Implements the Left function.
        /// </summary>
        /// <param name="left">The left operand</param>
        /// <param name="right">The right operand</param>
        /// <returns>If left is the default argument, right, otherwise left.</returns>
        public static object Left(dynamic left, dynamic right)
        {
            // Used with only one argument, Left returns that argument.
            if (IsDefaultArgument(left)) return right;
            return left;
        }

        /// <summary>
        /// Implements the scalar version of the Match function (≡)
        /// </summary>
        /// <param name="left">The left operand</param>
        /// <param name="right">The right operand</param>
        /// <returns>The depth of right if left is the default argument,
        /// otherwise whether left and right match.</returns>
        public static dynamic Match(dynamic left, dynamic right)
        {
            // Used with only one argument, ≡ gives the depth of that argument instead of a match
            // result.
            if (IsDefaultArgument(left)) return Depth(right);
            // Runtime overload resolution sends array arguments to the IAplArray overloads of
            // _Match.
            return _Match(left, right);
        }

        private static object _Match(dynamic left, dynamic right)
        {
            return Equal(left, right);
        }

        [SuppressMessage("Microsoft.Usage", "CA1801:ReviewUnusedParameters", MessageId = "left")]
        [SuppressMessage("Microsoft.Usage", "CA1801:ReviewUnusedParameters", MessageId = "right")] 
        private static object _Match(IAplArray left, dynamic right)
        {
            // An array never matches a scalar, whatever the values.
            return false;
        }

        [SuppressMessage("Microsoft.Usage", "CA1801:ReviewUnusedParameters", MessageId = "left")]
        [SuppressMessage("Microsoft.Usage", "CA1801:ReviewUnusedParameters", MessageId = "right")] 
        private static object _Match(dynamic left, IAplArray right)
        {
            return false;
        }

        private static object _Match(IAplArray left, IAplArray right)
        {
            // Two null arrays match, but a null array never matches a non-null one.
            if (left == null) return right == null;
            if (right == null) return false;

            return left.Equals(right);
        }

        /// <summary>
        /// This function implements the Depth function.
        /// </summary>
        /// <param name="value">The value to measure.</param>
        /// <returns>The depth of <paramref name="value"/>.</returns>
        public static int Depth(dynamic value)
        {
            // Runtime dispatch on the argument type picks the _Depth overload.
            return _Depth(value);
        }
    }
}
