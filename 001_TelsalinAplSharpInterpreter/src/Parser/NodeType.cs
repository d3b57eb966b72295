/*
 * Names the kinds of token and syntax-tree node, from single terminal symbols up to composite
 * forms such as expressions, assignments and procedure headers. Each member carries an explicit
 * integer, and the values run without gaps from 0 to 63, so the enum has 64 members. The regions
 * split that range into blocks: terminal symbols 1–7, dollar expressions 8–11, punctuation 12–19,
 * variables 20–29, expression terminators 30–40 and intermediate objects 41–63.
 */
namespace Telsalin.AplSharp.Interpreter.Parser
{
    public enum NodeType
    {
        /// <summary>
        /// Zero is the default of any enum, so a NodeType field or array slot that was never
        /// assigned reads as Unknown.
        /// </summary>
        Unknown                                     = 0,

        #region Terminal Symbols

        Number                                      = 1,

        PrimitiveFunction                           = 2,
        
        /// <summary>
        /// The primitive function and primitive operator kinds here are terminal symbols, kept
        /// apart from MonadicOperator, DyadicOperator and MonadicFunction at 47–50 in the
        /// intermediate block.
        /// </summary>
        MonadicPrimitiveOperator                    = 3,
        
        DyadicPrimitiveOperator                     = 4,

        Jot                                         = 5,

        Colon                                       = 6,
        
        PrimitiveFoperator                          = 7,

        #endregion

        #region Dollar Expressions

        GlobalSpace                                 = 8,

        Escape                                      = 9,

        String                                      = 10,

        CharacterConstant                           = 11,

        #endregion

        #region Punctuation

        /// <summary>
        /// ←
        /// </summary>
        AssignmentArrow                             = 12,

        OpenParenthesis                             = 13,

        CloseParenthesis                            = 14,

        OpenBrace                                   = 15,

        CloseBrace                                  = 16,

        OpenBracket                                 = 17,

        CloseBracket                                = 18,

        HeaderSeparator                             = 19,

        #endregion

        #region Variables

        LeftArgument                                = 20,

        RightArgument                               = 21,

        LeftOperand                                 = 22,

        RightOperand                                = 23,

        ThisFunction                                = 24,

        ThisOperator                                = 25,
        
        Zilde                                       = 26,

        SubscriptList                               = 27,

        Name                                        = 28,

        QuadName                                    = 29,

        #endregion

        #region Expression Terminators 

        /// <summary>
        /// This member is separate from ErrorType.SyntaxError: the two enums share the name but not
        /// the value, since that member is implicitly 4 while this one is 30.
        /// </summary>
        SyntaxError                                 = 30,

        Dot                                         = 31,

        ExpressionSeparator                         = 32,

        With                                        = 33,

        While                                       = 34,

        EndWith                                     = 35,

        EndWhile                                    = 36,

        End                                         = 37,

        Return                                      = 38,

        ParserEndstop                               = 39,

        ProcedureDefinition                         = 40,
        #endregion

        #region Intermediate Objects

        Parenthesis                                 = 41,
        
        Index                                       = 42,

        Expression                                  = 43,

        Guard                                       = 44,

        ExpressionList                              = 45,

        Array                                       = 46,

        MonadicOperator                             = 47,
        
        DyadicOperator                              = 48,
        
        Foperator                                   = 49,

        MonadicFunction                             = 50,

        Function                                    = 51,

        IndexedAssignment                           = 52,

        Assignment                                  = 53,
        
        DottedExpression                            = 54,

        Nilad                                       = 55,

        ProcedureHeader                             = 56,

        DyadicProcedureHeader                       = 57,

        MonadicOperatorHeader                       = 58,
        
        DyadicOperatorHeader                        = 59,

        OperatorHeader                              = 60,

        OperatorReturningMonadicFunction            = 61,

        OperatorReturningDyadicFunction             = 62,

        /// <summary>
        /// This member holds the highest value even though it sits apart from the other procedure
        /// headers at 56 and 57. Because every value is written out, a new member needs the next
        /// free number, 64, and renumbering an existing one changes what any stored or compared
        /// integer means.
        /// </summary>
        MonadicProcedureHeader                      = 63

        #endregion
    }
}
