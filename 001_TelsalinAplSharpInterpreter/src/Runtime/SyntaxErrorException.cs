/*
 * Signals an APL syntax error. The message begins with "Syntax error", and any supplied detail
 * follows after a colon, with the inner exception kept when given.
 */
using System;

namespace Telsalin.AplSharp.Interpreter.Runtime
{
    public class SyntaxErrorException : AplException
    {
        public SyntaxErrorException()
            : base("Syntax error")
        {

        }
        public SyntaxErrorException(string message)
            : base("Syntax error: " + message)
        {
        }
        public SyntaxErrorException(string message, Exception inner)
            : base("Syntax error: " + message, inner)
        {
        }
    }
}
