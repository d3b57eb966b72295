/*
 * Signals an APL nonce error. The fixed "Nonce error" prefix is joined to any detail message with
 * ": ", and an optional inner exception is passed to the base class.
 */
using System;

namespace Telsalin.AplSharp.Interpreter.Runtime
{
    public class NonceErrorException : AplException
    {
        public NonceErrorException()
            : base("Nonce error")
        {
        }
        public NonceErrorException(string message)
            : base("Nonce error: " + message)
        {
        }
        public NonceErrorException(string message, Exception inner)
            : base("Nonce error: " + message, inner)
        {
        }
    }
}
