/*
 * Signals an APL rank error. Constructors build "Rank error" or "Rank error: " plus the given
 * message, with an optional inner exception.
 */
using System;

namespace Telsalin.AplSharp.Interpreter.Runtime
{
    public class RankErrorException : AplException
    {
        public RankErrorException() :
            base ("Rank error")
        {

        }

        public RankErrorException(String message) :
            base ("Rank error: " + message )
        {

        }

        public RankErrorException(string message , Exception inner) :
            base ("Rank error: " + message , inner)
        {

        }
    }
}
