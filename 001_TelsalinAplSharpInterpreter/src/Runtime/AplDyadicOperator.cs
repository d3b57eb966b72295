/*
 * Wraps a four-argument delegate as a named dyadic operator. Applying it to two operands yields a
 * new AplFunction, named by joining the formatted left operand, this Name and the formatted right
 * operand with nothing between them.
 */
using System;



namespace Telsalin.AplSharp.Interpreter.Runtime {

    class AplDyadicOperator {

        public AplDyadicOperator(string name, Func<object, object, object, object, object> op) {
            this.Name = name;
            this.Operator = op;
        }

        public string Name {
            get;
            private set;
        }

        internal Func<object, object, object, object, object> Operator {
            get;
            private set;
        }

        public AplFunction Call(object leftOperand, object rightOperand) {
            // The dynamic casts make the bound-operand constructor and Format choose their
            // overloads from the operands' runtime types.
            DyadicOperatorWithBoundOperands @operator = new DyadicOperatorWithBoundOperands(this, (dynamic)leftOperand, (dynamic)rightOperand);
            DisplayFormat format = new DisplayFormat();
            string derivedFunctionName = (string)format.Format((dynamic)leftOperand) + Name + (string)format.Format((dynamic)rightOperand);
            return new AplFunction(derivedFunctionName, @operator.CallDerivedFunction);
        }
    }

}
