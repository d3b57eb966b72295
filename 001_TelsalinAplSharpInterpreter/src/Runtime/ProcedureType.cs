/*
 * Classifies a procedure as a niladic, monadic or dyadic function or operator; Unknown, value
 * zero, is the default.
 */
namespace Telsalin.AplSharp.Interpreter.Runtime
{
    internal enum ProcedureType
    {
        
        Unknown,

        Nilad,
                                             
        MonadicFunction,

        DyadicFunction,
                                             
        MonadicOperator,

        DyadicOperator

    }

}
