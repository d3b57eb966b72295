/*
 * Implements the APL depth, not-match, without and logical-not primitives over dynamic arguments.
 * Not picks a typed _Not overload at runtime. Booleans are inverted, numbers must be 0 or 1, and
 * arrays are mapped element by element back through Not. NotMatch negates Match, and Without
 * supports only its monadic form, which is Not.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using Telsalin.AplSharp.Interpreter.Runtime;

namespace Telsalin.AplSharp.Interpreter {

    /// <summary>
    /// Use this class for dynamic binding. This is needed when working with <see cref="object"/>s that cannot
    /// be statically inferred they are <c>int</c>s (or others).
    /// </summary>
    static partial class PrimitiveFunctions {
        #region Depth
        /// <summary>
        /// Any non-array argument has depth 0, so the parameter is never read.
        /// </summary>
        [SuppressMessage("Microsoft.Usage", "CA1801:ReviewUnusedParameters", MessageId = "value")]
        private static int _Depth(object value) {
            return 0;
        }

        private static int _Depth(IAplArray value) {
            // A null array is treated like a scalar and gets depth 0.
            if(value == null)
                return 0;

            return value.Depth();
        }
        #endregion

        #region NotMatch
        public static dynamic NotMatch(dynamic left, dynamic right) {
            // NotMatch needs a left argument, so a monadic call is a syntax error.
            if(IsDefaultArgument(left))
                throw new SyntaxErrorException();

            return Not(Match(left, right));
        }
        #endregion

        #region Without
        public static dynamic Without(dynamic left, dynamic right) {
            // With no left argument, the call is monadic and acts as Not.
            if(IsDefaultArgument(left))
                return Not(right);

            throw new NonceErrorException("Without");
        }
        #endregion

        #region Not
        public static dynamic Not(dynamic value) {
            // Anything that is neither a number nor an array raises a domain error.
            if(IsNumber(value) || IsArray(value))
                return _Not(value);

            throw new DomainErrorException();
        }

        private static bool _Not(bool value) {
            return ! value;
        }

        private static bool _Not(int value) {
            // Only 0 and 1 are valid, so an input of 2 raises a domain error.
            switch(value) {
                case 0:
                    return true;
                    
                case 1:
                    return false;

                default:
                    throw new DomainErrorException();
            }
        }

        private static bool _Not(double value) {
            // Compares with Equal, so 1.0 gives false and 0.5 raises a domain error.
            if(Equal(0d, value))
                return true;
            else if(Equal(1d, value))
                return false;
            else
                throw new DomainErrorException();
        }

        private static AplArray _Not(IAplArray value) {
            // Each element goes back through the dynamic Not, so nested arrays recurse.
            return MonadicScalarExtend(new Func<object, object>(Not), value);
        }
        #endregion
    }
}
