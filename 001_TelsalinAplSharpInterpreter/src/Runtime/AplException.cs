/*
 * Abstract base for the interpreter's APL errors; its protected constructors pass an optional
 * message and inner exception straight to Exception.
 */
using System;


namespace Telsalin.AplSharp.Interpreter.Runtime
{
    public abstract class AplException : Exception
    {
        protected AplException()
            : base()
        {
        }
        protected AplException(string message)
            : base(message)
        {
        }
        protected AplException(string message, Exception inner)
            : base(message, inner)
        {
        }
    }
}
