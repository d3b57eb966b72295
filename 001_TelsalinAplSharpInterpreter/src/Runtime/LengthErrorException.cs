/*
 * Signals an APL length error. Each constructor prefixes its text with "Length error", and detail
 * and inner exceptions are passed on to AplException when supplied.
 */
using System;

namespace Telsalin.AplSharp.Interpreter.Runtime
{
    public class LengthErrorException : AplException
    {
        public LengthErrorException()
            : base("Length error")
        {
        }
        public LengthErrorException(String message)
            : base("Length error: " + message)
        {
        }
        public LengthErrorException(String message, Exception inner)
            : base("Length error: " + message, inner)
        {
        }
    }
}
