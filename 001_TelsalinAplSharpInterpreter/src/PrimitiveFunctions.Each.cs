/*
 * Applies an operand function through the each operator: after checking that the operand is a
 * function, it hands monadic calls to MonadicEach and dyadic calls to one of four helpers, chosen
 * by whether each argument is an array or a scalar.
 */
using Telsalin.AplSharp.Interpreter.Runtime;

namespace Telsalin.AplSharp.Interpreter
{
    static partial class PrimitiveFunctions
    {
        public static object Each(dynamic leftArgument, dynamic operand, dynamic rightArgument)
        {
            if (false == IsFunction(operand))
            {
                throw new DomainErrorException();
            }

            // A default left argument is handled monadically before the curried-function check, so
            // curried operands are accepted here.
            if (IsDefaultArgument(leftArgument))
            {
                return MonadicEach(operand, rightArgument);
            }

            // Curried functions are rejected only in the dyadic case.
            if (operand is CurriedAplFunction)
            {
                throw new SyntaxErrorException();
            }

            var currentFunction = operand as AplFunction;

            if (IsArray(leftArgument))
            {
                if (IsArray(rightArgument))
                {
                    return DyadicEachArrayArray((IAplArray)leftArgument, currentFunction, (IAplArray)rightArgument);
                }
                
                return DyadicEachArrayScalar((IAplArray)leftArgument, currentFunction, rightArgument);
            }

            if (IsArray(rightArgument))
            {
                return DyadicEachScalarArray(leftArgument, currentFunction, (IAplArray)rightArgument);
            }

            return DyadicEachScalarScalar(leftArgument, currentFunction, rightArgument);
        }
    }
}
