/*
 * Runs the function directly on a pair whose larger depth is zero, and otherwise passes the pair
 * to PrimitiveFunctions.Each with a wrapper that calls back into CallDerivedFunction.
 */
using System;
using System.Linq;
using Microsoft.CSharp.RuntimeBinder;
using Telsalin.AplSharp.Interpreter;
using Telsalin.AplSharp.Interpreter.Runtime;

namespace Telsalin.AplSharp.Interpreter
{
    // Something like f¨
    internal class ScalarExtension
    {
        private Func<Object, Object, Object> Function;
        private AplFunction ThisFunction;

        public ScalarExtension(Func<Object, Object, Object> function)
        {
            this.Function = function;
            // The wrapper points back at CallDerivedFunction, so each call Each makes through it
            // re-checks depth before Function runs.
            this.ThisFunction = new AplFunction("", CallDerivedFunction);
        }

        public Object CallDerivedFunction(Object left, Object right)
        {
            Int32 leftDepth = left.Depth();
            Int32 rightDepth = right.Depth();
            Int32 maxDepth = Math.Max(leftDepth, rightDepth);
                        
            // Function only runs when neither argument's depth exceeds zero.
            if (maxDepth == 0)
                return this.Function((dynamic)left, (dynamic)right);
            else
                return PrimitiveFunctions.Each((dynamic)left, ThisFunction, (dynamic)right);
        }
    }
}
