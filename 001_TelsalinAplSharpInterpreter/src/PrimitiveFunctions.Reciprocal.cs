using Telsalin.AplSharp.Interpreter.Runtime;

namespace Telsalin.AplSharp.Interpreter
{
    internal static partial class PrimitiveFunctions
    {
        /// <summary>
        /// Monadic ÷: the reciprocal 1÷x of a number, item by item for an array; anything else
        /// raises a domain error.
        /// </summary>
        public static dynamic Reciprocal(dynamic value)
        {
            if (IsNumber(value) || IsArray(value))
            {
                // Because value is dynamic, the _Reciprocal overload is chosen at runtime.
                return _Reciprocal(value);
            }
            throw new DomainErrorException();
        }

        private static dynamic _Reciprocal(dynamic value)
        {
            return _Divide(1, value);
        }

        private static AplArray _Reciprocal(IAplArray value)
        {
            // Each element goes back through Reciprocal, so nested arrays recurse.
            return MonadicScalarExtend(Reciprocal, value);
        }
    }
}
