/*
 * Exception for APL value errors: each constructor prefixes its message with "Value error", adding
 * a colon and the given text when one is supplied.
 */
using System;

namespace Telsalin.AplSharp.Interpreter.Runtime
{

    public class ValueErrorException : AplException
    {
        public ValueErrorException()
            : base("Value error")
	    {
        }

        public ValueErrorException(string message)
            : base("Value error: " + message)
	    { 
        }

        public ValueErrorException(string message, Exception inner)
            : base("Value error: " + message, inner)
	    {
        }
    }
}
