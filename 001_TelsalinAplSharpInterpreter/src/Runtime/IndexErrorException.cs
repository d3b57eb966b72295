/*
 * Signals an APL index error. The message always starts with "Index error", followed by ": " and
 * the detail when one is given, and the last constructor also keeps an inner exception.
 */
using System;

namespace Telsalin.AplSharp.Interpreter.Runtime
{
    public class IndexErrorException : AplException
    {
        public IndexErrorException()
            : base("Index error")
        {
        }
        public IndexErrorException(string message)
            : base("Index error: " + message)
        {
        }
        public IndexErrorException(string message , Exception inner)
            : base("Index error: " + message , inner)
        {
        }
    }
}
