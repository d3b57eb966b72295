/*
 * Computes the magnitude (absolute value) of numbers and arrays. The public entry checks the
 * argument first. A dynamically bound call then picks the overload that matches the runtime type.
 * Arrays pass that same entry to MonadicScalarExtend as the element function.
 */
using Telsalin.AplSharp.Interpreter.Runtime;

namespace Telsalin.AplSharp.Interpreter
{
    internal static partial class PrimitiveFunctions
    {
        #region Niladic

        #endregion // Niladic

        #region Monadic

        #region Monadic utility functions typedefs

        #endregion // Monadic utility functions typedefs

        #region Monadic utility functions

        #endregion // Monadic utility functions

        #region Prefix operators

        public static object Magnitude(dynamic value)
        {
            if (IsNumber(value) || IsArray(value))
            {
                // Because value is dynamic, the overload is chosen at run time from its actual
                // type, e.g. an int -5 reaches the int version and yields 5.
                return _Magnitude(value);
            }

            // Values that are neither a number nor an array are rejected as a domain error.
            throw new DomainErrorException();
        }

        /// <summary>
        /// Booleans are never negative, so they come back unchanged.
        /// </summary>
        private static bool _Magnitude(bool value)
        {
            return value;
        }

        private static int _Magnitude(int value)
        {
            return value < 0 ? value * -1 : value;
        }

        private static double _Magnitude(double value)
        {
            // For example, -2.5 becomes 2.5, while -0.0 is not below 0.0 and is returned as is.
            return value < 0.0d ? value * -1.0 : value;
        }

        private static AplArray _Magnitude(IAplArray value)
        {
            // Passing the public Magnitude rather than an overload keeps its type check and
            // dispatch for the array's contents.
            return MonadicScalarExtend(Magnitude, value);
        }

        #endregion // Prefix operators

        #region Postfix operators

        #endregion // Postfix operators

        #endregion // Monadic

        #region Dyadic

        #region Dyadic utility functions typedefs

        #endregion // Dyadic utility functions typedefs

        #region Dyadic utility functions

        #endregion // Dyadic utility functions

        #region Infix operators

        #endregion // Infix operators

        #endregion // Dyadic
    }
}
