/*
 * Signals an APL domain error. Its message is "Domain error" alone, or "Domain error: " followed
 * by the given text.
 */
using System;


namespace Telsalin.AplSharp.Interpreter.Runtime
{
    public class DomainErrorException : AplException
    {
        public DomainErrorException() 
            : base("Domain error")
        { }
        public DomainErrorException(string message)
            : base("Domain error: " + message)
        { }
        public DomainErrorException(string message, Exception inner)
            : base("Domain error: " + message, inner)
        { }
    }
}
