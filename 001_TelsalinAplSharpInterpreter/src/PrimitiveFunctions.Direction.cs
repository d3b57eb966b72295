/*
 * Maps a number to 0, 1 or -1 by comparing it with zero, applies the same rule to each element of
 * an array, and raises a domain error for any other value.
 */
using Telsalin.AplSharp.Interpreter.Runtime;

namespace Telsalin.AplSharp.Interpreter
{
    /// <summary>
    /// Primitive functions
    /// </summary>
    internal static partial class PrimitiveFunctions
    {
        public static object Direction(dynamic value)
        {
            if (IsNumber(value) || IsArray(value))
            {
                // Because value is dynamic, the overload is chosen at runtime, so an IAplArray
                // goes to the array version.
                return _Direction(value);
            }

            throw new DomainErrorException();
        }
        private static object _Direction(dynamic value)
        {
            if (Equal(value, 0))
            {
                return 0;
            }

            if (GreaterThan(value, 0))
            {
                return 1;
            }

            return -1;
        }

        private static AplArray _Direction(IAplArray value)
        {
            // Each element passes back through Direction, so non-numeric elements also raise a
            // domain error.
            return MonadicScalarExtend(Direction, value);
        }
    }
}
