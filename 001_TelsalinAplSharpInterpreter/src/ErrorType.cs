/*
 * Enumerates six kinds of APL error, internal to this assembly.
 */
namespace Telsalin.AplSharp.Interpreter
{

    enum ErrorType
    {
        RankError,

        DomainError,

        LengthError,

        IndexError,

        SyntaxError,

        NonceError

    }

}
