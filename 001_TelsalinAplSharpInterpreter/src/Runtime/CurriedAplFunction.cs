/*
 * Fixes a left argument to an AplFunction, so CallFunction takes only the right argument and makes
 * a dyadic call using the stored left one.
 */
namespace Telsalin.AplSharp.Interpreter.Runtime
{
    internal class CurriedAplFunction
    {
        private AplFunction Function;
        private dynamic LeftArgument;
        public CurriedAplFunction(AplFunction function, dynamic leftArgument)
        {
            Function = function;
            LeftArgument = leftArgument;
        }

        public dynamic CallFunction(dynamic rightArgument)
        {
            return Function.Call(LeftArgument, rightArgument);
        }

        public override string ToString()
        {
            return "Curried " + Function.ToString();
        }
    }
}
