/*
 * Implements monadic conjugate by returning numbers unchanged, passing arrays with Conjugate
 * itself to MonadicScalarExtend, and raising a domain error for anything else.
 */
namespace Telsalin.AplSharp.Interpreter
{
    using System.Linq.Expressions;
    using System.Runtime.CompilerServices;

    using Microsoft.CSharp.RuntimeBinder;

    using Telsalin.AplSharp.Interpreter.Runtime;

    internal static partial class PrimitiveFunctions
    {
        public static dynamic Conjugate(dynamic value)
        {
            // Because value is dynamic, the _Conjugate overload is chosen at run time from its
            // actual type, so an IAplArray reaches the array overload.
            if (IsNumber(value) || IsArray(value))
                return _Conjugate(value);
            else
                throw new DomainErrorException();
        }

        private static dynamic _Conjugate(dynamic value)
        {
            return value;
        }

        private static bool _Conjugate(bool value)
        {
            return value;
        }

        private static AplArray _Conjugate(IAplArray value)
        {
            return MonadicScalarExtend(Conjugate, value);
        }
    }
}
