/*
 * Extends the scalar Minimum over arrays and implements monadic Floor, which validates its
 * argument and then picks a typed overload by runtime type.
 */
using System;
using Telsalin.AplSharp.Interpreter.Runtime;

namespace Telsalin.AplSharp.Interpreter
{
    static partial class PrimitiveFunctions
    {
        public static object _Minimum(IAplArray left, dynamic right)
        {
            // The explicit Func wrapper is needed because a method group cannot be passed as an
            // argument to a dynamically bound call; the all-array overload below has no dynamic
            // argument, so it passes Minimum directly.
            return ScalarDyadicExtend(new Func<object, object, object>(Minimum), left, right);
        }

        public static object _Minimum(dynamic left, IAplArray right)
        {
            return ScalarDyadicExtend(new Func<object, object, object>(Minimum), left, right);
        }

        public static object _Minimum(IAplArray left, IAplArray right)
        {
            return ScalarDyadicExtend(Minimum, left, right);
        }

        public static object Floor(dynamic value)
        {
            if(IsNumber(value) || IsArray(value))
            {
                // Dynamic dispatch selects the _Floor overload matching the runtime type, so bool
                // and int values come back unchanged.
                return _Floor(value);
            }
            throw new DomainErrorException();
        }

        private static bool _Floor(bool value)
        {
            return value;
        }

        private static int _Floor(int value)
        {
            return value;
        }

        private static double _Floor(double value)
        {
            // Rounding down uses the comparison tolerance.
            return AplMath.TolerantFloor(value, AplMath.ComparisonTolerance).ValidDouble();
        }

        private static object _Floor(IAplArray value)
        {
            // Passing Floor rather than _Floor means each value MonadicScalarExtend hands over is
            // re-checked for number or array.
            return MonadicScalarExtend(Floor, value);
        }
    }
}
