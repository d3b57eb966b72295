using System.Dynamic;
using Telsalin.AplSharp.Interpreter.Runtime;
using Microsoft.CSharp.RuntimeBinder;

namespace Telsalin.AplSharp.Interpreter
{
    static partial class PrimitiveFunctions
    {
        /// <summary>
        /// Applies the function between a scalar left argument and each element of the right array.
        /// </summary>
        private static dynamic DyadicEachScalarArray(dynamic left, AplFunction function, IAplArray right)
        {
            int length = right.Count;
            // An empty right array still yields a result of the same shape, whose prototype comes
            // from applying the function to the left argument and the right prototype.
            if (length == 0)
                return AplArray.NewArrayWithPrototype(right.Shape(), function.Call(left, right.PrototypicalElement()));
            else
            {
                AplArray result = new AplArray(right.Shape());
                for (int i = 0; i < length; i++)
                {
                    result.SetRavelValue(function.Call(left, right.GetRavelValue(i)), i);
                }
                // A scalar result is unwrapped to its single value so scalar-with-scalar calls
                // don't return a one-element array.
                if (result.IsSimpleScalar())
                    return result.GetRavelValue(0);
                else
                    return result;
            }
        }
        /// <summary>
        /// Applies the function between two scalars, enclosing an array result.
        /// </summary>
        private static dynamic DyadicEachScalarScalar(dynamic leftArgument, AplFunction function, dynamic rightArgument)
        {
            dynamic result = function.Call(leftArgument, rightArgument);
            // An array result is enclosed so the caller treats it as one element rather than
            // spreading it.
            if (IsArray(result))
                return AplArray.NewScalar(result);
            else
                return result;
        }
        /// <summary>
        /// Takes the first N values of the right argument. If left is the default argument,
        /// returns the first element of right.
        /// </summary>
        public static dynamic Take(dynamic left, dynamic right)
        {
            if (IsDefaultArgument(left))
            {
                return First(right);
            }
            else
            {
                return MagicFunctions.Take.Call(left, right);
            }
        }
        public static dynamic First(dynamic value)
        {
            // With a dynamic argument, overload resolution happens at run time on the actual type,
            // so arrays reach the IAplArray overload and anything else comes back unchanged.
            return _First(value);
        }
        private static dynamic _First(dynamic value)
        {
            return value;
        }
        private static dynamic _First(IAplArray value)
        {
            // An empty array has no first element, so its prototype stands in.
            if (value.Count == 0)
                return value.PrototypicalElement();
            else
                return value.GetRavelValue(0);
        }
        public static dynamic Join(dynamic left, dynamic right)
        {
            if (IsDefaultArgument(left))
            {
                return Ravel(right);
            }
            else
                return _Join(left, right);
        }
    }
}
