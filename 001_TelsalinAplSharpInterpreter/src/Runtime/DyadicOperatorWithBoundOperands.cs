/*
 * Fixes both operands of a dyadic operator so the pair acts as a function. CallDerivedFunction
 * passes the call to the operator's delegate in the order left argument, left operand, right
 * operand, right argument.
 */
namespace Telsalin.AplSharp.Interpreter.Runtime
{
    internal class DyadicOperatorWithBoundOperands
    {
        private AplDyadicOperator DyadicOperator;
        private dynamic LeftOperand;
        private dynamic RightOperand;
        public DyadicOperatorWithBoundOperands(AplDyadicOperator op, dynamic leftOperand, dynamic rightOperand)
        {
            DyadicOperator = op;
            LeftOperand = leftOperand;
            RightOperand = rightOperand;
        }

        public dynamic CallDerivedFunction(dynamic leftArgument, dynamic rightArgument)
        {
            return DyadicOperator.Operator(
                leftArgument,
                LeftOperand,
                RightOperand,
                rightArgument
            );
        }
    }
}
