using Telsalin.AplSharp.Interpreter.Runtime;
using Microsoft.CSharp.RuntimeBinder;
using System.Linq.Expressions;
using System.Runtime.CompilerServices;

namespace Telsalin.AplSharp.Interpreter
{
    internal static partial class PrimitiveFunctions
    {
        //This is tricky since in Apl - (in isolation) is a primative function whereas
        //in normal C# it usually would be defined as a static method - accepting two parameters
        //and returning the difference.

        //Our vision is that the '-' static method below would return the additive inverse
        //of the value and have the visibility to be used either standalone or in
        //arrays where it would be treated as an anonymous function.
        public static dynamic Negate(dynamic value)
        {
            if (IsNumber(value) || IsArray(value))
            {
                // Because value is dynamic, the _Negate overload is chosen at runtime from its
                // actual type, so a bool reaches the bool version, an IAplArray the array version,
                // and anything else the dynamic one.
                return _Negate(value);
            }
            throw new DomainErrorException();
        }
        
        //Negate may be overloaded for specific types which the Runtime will find.
        private static dynamic _Negate(dynamic value)
        {
            return -value;
        }

        /// <summary>
        /// true gives -1, false gives 0.
        /// </summary>
        private static int _Negate(bool value)
        {
            return value ? -1 : 0;
        }

        private static AplArray _Negate(IAplArray value)
        {
            // Each element goes back through Negate, so nested arrays recurse and a non-numeric
            // element raises a domain error.
            return MonadicScalarExtend(Negate, value);
        }
    }
}
