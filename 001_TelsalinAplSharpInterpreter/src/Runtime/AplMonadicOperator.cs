/*
 * Holds a named monadic operator as a delegate over left argument, operand and right argument.
 * Call binds an operand and returns the derived function as an AplFunction.
 */
using System;

namespace Telsalin.AplSharp.Interpreter.Runtime
{
    internal class AplMonadicOperator
    {
        public AplMonadicOperator(string name, Func<dynamic, dynamic, dynamic, dynamic> op)
        {
            Name = name;
            Operator = op;
        }

        public string Name { get; private set; }
        internal Func<dynamic, dynamic, dynamic, dynamic> Operator { get; private set; }

        public AplFunction Call(dynamic leftOperand)
        {
            // The bound pair's CallDerivedFunction becomes the new function's delegate, so the
            // operand stays fixed for every later call.
            MonadicOperatorWithBoundOperand boundOperator = new MonadicOperatorWithBoundOperand(this, leftOperand);
            DisplayFormat format = new DisplayFormat();
            // The derived name is the formatted operand followed by this name, e.g. an operand
            // shown as "+" with name "/" gives "+/".
            string name = (string)format.Format(leftOperand) + Name;

            return new AplFunction(
                name: name,
                function: boundOperator.CallDerivedFunction
            );
        }
    }
}
