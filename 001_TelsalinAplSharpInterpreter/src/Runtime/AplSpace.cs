/*
 * Holds an AplContext with EchoToSession switched on; one static instance is shared as
 * GlobalSpace.
 */
namespace Telsalin.AplSharp.Interpreter.Runtime
{
    public class AplSpace
    {
        public AplSpace()
        {
            Context = new AplContext();
            Context.EchoToSession = true;
        }

        internal AplContext Context { get; private set; }

        private static AplSpace _GlobalSpace = new AplSpace();
        public static AplSpace GlobalSpace { get { return _GlobalSpace; } }
    }
}
