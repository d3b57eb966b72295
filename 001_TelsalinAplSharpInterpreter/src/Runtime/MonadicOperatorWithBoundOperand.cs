/*
 * Keeps a monadic operator with one operand. CallDerivedFunction, which AplMonadicOperator.Call
 * installs as a derived function's delegate, calls the operator with left argument, operand and
 * right argument.
 */
namespace Telsalin.AplSharp.Interpreter.Runtime
{
    internal class MonadicOperatorWithBoundOperand
    {
        private AplMonadicOperator MonadicOperator;
        private dynamic Operand;
        public MonadicOperatorWithBoundOperand(AplMonadicOperator op, dynamic operand)
        {
            MonadicOperator = op;
            Operand = operand;
        }

        public dynamic CallDerivedFunction(dynamic leftArgument, dynamic rightArgument)
        {
            return MonadicOperator.Operator(
                leftArgument,
                Operand,
                rightArgument
            );
        }
    }
}
