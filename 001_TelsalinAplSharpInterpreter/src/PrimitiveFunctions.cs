using System;
using Telsalin.AplSharp.Interpreter.Runtime;

namespace Telsalin.AplSharp.Interpreter
{
    static partial class PrimitiveFunctions
    {
        /// <summary>
        /// The method which executes numeric dyadic scalar functions as defined by the
        /// language overview.
        /// </summary>
        /// <param name="leftArgument">A number.</param>
        /// <param name="operand">Anything that can be called with a right argument.</param>
        /// <param name="rightArgument">A number.</param>
        public static dynamic NumericScalarDyadic(dynamic leftArgument, dynamic operand, dynamic rightArgument)
        {
            if (false == (IsNumeric(leftArgument) && IsNumeric(rightArgument)))
            {
                throw new DomainErrorException();
            }

            // The numeric check runs before the operand check, so a non-numeric argument raises a
            // domain error even when the operand is not a function.
            if (operand is AplFunction)
            {
                AplFunction function = (AplFunction)operand;

                // Pairing and any extension of the two arguments to a common shape are left to
                // ScalarExtension; this method only validates.
                return ScalarDyadicExtend(new Func<object, object, object>(function.Call), leftArgument, rightArgument);
            }
            else
            {
                throw new SyntaxErrorException("NumericScalarDyadic must be given a dyadic function as it's left operand.");
            }
        }

        static dynamic ScalarDyadicExtend(Func<dynamic, dynamic, dynamic> dyadicScalarFunction, dynamic left, dynamic right)
        {
            return new ScalarExtension(dyadicScalarFunction).CallDerivedFunction(left, right);
        }

        static AplArray MonadicScalarExtend(Func<dynamic, dynamic> scalarFunction, IAplArray value)
        {
            // The result takes the argument's shape and prototype, so an empty argument yields an
            // empty array of the same shape and the loop never runs.
            AplArray result = AplArray.NewArrayWithPrototype(value.Shape(), value.PrototypicalElement());

            int length = result.Count;

            // Elements are visited in ravel order and written to the same ravel index, so a 2×3
            // argument maps to six calls whose results land in the same positions.
            for (int index = 0; index < length; index++)
            {
                result.SetRavelValue(scalarFunction(value.GetRavelValue(index)), index);
            }

            return result;
        }

        /// <summary>
        /// The method which executes numeric monadic scalar functions as defined by the
        /// language overview.
        /// </summary>
        /// <param name="leftArgument">A number.</param>
        /// <param name="operand">Anything that can be called with a right argument.</param>
        /// <param name="rightArgument">A number.</param>
        public static dynamic NumericScalarMonadic(dynamic leftArgument, dynamic operand, dynamic rightArgument)
        {
            // Only the right argument is checked, because a monadic function ignores its left
            // argument.
            if (false == IsNumeric(rightArgument))
            {
                throw new DomainErrorException();
            }

            if (operand is AplFunction)
            {
                AplFunction function = (AplFunction)operand;

                // The argument reaches MonadicScalarExtend as an IAplArray through dynamic
                // binding; a non-array value would fail at run time there.
                return MonadicScalarExtend(new Func<object, object>(function.Call), rightArgument);
            }
            // Derived function
            else if(operand is CurriedAplFunction)
            {
                CurriedAplFunction function = (CurriedAplFunction)operand;

                return MonadicScalarExtend(new Func<object, object>(function.CallFunction), rightArgument);
            }
            else
            {
                throw new SyntaxErrorException("NumericScalarMonadic must be given a function as it's left operand.");
            }
        }

        /// <summary>
        /// Checks whether all of the values in the given array are numeric.
        /// </summary>
        /// <param name="array">An APL array.</param>
        static bool IsNumeric(IAplArray array)
        {
            // An empty array has no elements to reject, so it counts as numeric.
            int length = array.Count;
            for (int index = 0; index < length; index++)
            {
                if (false == IsNumeric(array.GetRavelValue(index)))
                    return false;
            }

            return true;
        }

        /// <summary>
        /// Checks whether a value is numeric.
        /// </summary>
        static dynamic IsNumeric(dynamic value)
        {
            return IsNumber(value);
        }
    }
}
