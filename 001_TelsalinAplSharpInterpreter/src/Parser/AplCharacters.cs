namespace Telsalin.AplSharp.Interpreter.Parser
{
	/// <summary>
	/// Holds the symbol set as constants so the parser can match characters in switch statements
	/// without string lookups.
	/// </summary>
	internal struct AplCharacters
    {

        #region Functions

        /// <summary>
        /// Conjugate, 'twice', Add
        /// </summary>
        public const char Plus = '+';

        /// <summary>
        /// Negate, subtract, set difference
        /// </summary>
        public const char Bar = '-';

        /// <summary>
        /// Sign, Multiply
        /// </summary>
        public const char Multiply = '×';

        /// <summary>
        /// Inverse, Reciprocal, divide
        /// </summary>
        public const char Divide = '÷';

        /// <summary>
        /// Less than or equal
        /// </summary>
        public const char LessThanOrEqual = '≤';

        /// <summary>
        /// Greater than or equal
        /// </summary>
        public const char GreaterThanOrEqual = '≥';
        
        /// <summary>
        /// Equal
        /// </summary>
        public const char Equal = '=';

        /// <summary>
        /// Not equal, logical XOR
        /// </summary>
        public const char NotEqual = '≠';

        /// <summary>
        /// Kept separate from Bar, because the parser must not treat an underscore as a minus sign.
        /// </summary>
        public const char Underbar = '_';

        /// <summary>
        /// 'depth', matches, match (the function)
        /// </summary>
        public const char EqualUnderbar = '≡';

        /// <summary>
        /// 'not match', tally
        /// </summary>
        public const char NotEqualUnderbar = '≢';

        /// <summary>
        /// Residue, absolute value, bar
        /// </summary>
        public const char Stile = '|';

        /// <summary>
        /// Floor, Minimum
        /// </summary>
        public const char DownStile = '⌊';

        /// <summary>
        /// Ceiling, Maximum
        /// </summary>
        public const char UpStile = '⌈';

        /// <summary>
        /// 'shape', [tex]\rho[/tex], reshape
        /// </summary>
        public const char Rho = '⍴';

        /// <summary>
        /// 'take', first, take first
        /// </summary>
        public const char UpArrow = '↑';

        /// <summary>
        /// 'drop', drop first
        /// </summary>
        public const char DownArrow = '↓';

        /// <summary>
        /// Assignment
        /// </summary>
        public const char LeftArrow = '←';

        /// <summary>
        /// Distinct from LeftArrow; a parser that confuses the two would turn a branch into an
        /// assignment.
        /// </summary>
        public const char RightArrow = '→';

        /// <summary>
        /// 'rank'
        /// </summary>
        public const char JotDiaresis = '⍤';

        /// <summary>
        /// 'left', 'left identity'
        /// </summary>
        public const char LeftTack = '⊣';

        /// <summary>
        /// 'right', 'right identity'
        /// </summary>
        public const char RightTack = '⊢';

        /// <summary>
        /// 'decode'
        /// </summary>
        public const char UpTack = '⊥';

        /// <summary>
        /// 'encode'
        /// </summary>
        public const char DownTack = '⊤';

        /// <summary>
        /// 'execute'
        /// </summary>
        public const char UpTackJot = '⍎';

        /// <summary>
        /// 'dyadic format', 'format'
        /// </summary>
        public const char DownTackJot = '⍕';

        /// <summary>
        /// Goto label
        /// </summary>
        public const char Colon = ':';

        /// <summary>
        /// Quad
        /// </summary>
        public const char Quad = '⎕';

        /// <summary>
        /// 'squad', [tex]\rhd[/tex], [tex]\rhd[/tex]-index
        /// </summary>
        public const char Squad = '⌷';

        /// <summary>
        /// This is a separate code point from QuadDivide and Squad even though the glyphs look
        /// alike, so each needs its own constant.
        /// </summary>
        public const char QuadColon = '⍠';

        /// <summary>
        /// Matrix Inverse, Matrix Divide
        /// </summary>
        public const char QuadDivide = '⌹';

        public const char Dollar = '$';

        /// <summary>
        /// Ravel, Catenate
        /// </summary>
        public const char Comma = ',';

        /// <summary>
        /// Inner Product
        /// </summary>
        public const char Dot = '.';

        /// <summary>
        /// Exponentiation
        /// </summary>
        public const char Star = '*';

        /// <summary>
        /// Natural Logarithm
        /// </summary>
        public const char CircleStar = '⍟';

        /// <summary>
        /// Factorial
        /// </summary>
        public const char Exclamation = '!';

        /// <summary>
        /// Pi Times, Circle Functions
        /// </summary>
        public const char Circle = '○';

        /// <summary>
        /// Table, Catenate First
        /// </summary>
        public const char CommaBar = '⍪';

        /// <summary>
        /// Commute
        /// </summary>
        public const char DiaresisTilde = '⍨';

        /// <summary>
        /// Delta and Del look alike but are different characters, and either can appear in source
        /// text.
        /// </summary>
        public const char Delta = '∆';

        public const char Del = '∇';

        /// <summary>
        /// 'grade up'
        /// </summary>
        public const char DeltaStile = '⍋';

        /// <summary>
        /// 'grade down'
        /// </summary>
        public const char DelStile = '⍒';

        /// <summary>
        /// Has no summary; the constant is matched only by its character value.
        /// </summary>
        public const char CircleBackslash = '⍉';

        /// <summary>
        /// Union
        /// </summary>
        public const char DownShoe = '∪';

        /// <summary>
        /// Enclose, left shoe
        /// </summary>
        public const char LeftShoe = '⊂';

        /// <summary>
        /// Disclose, right shoe
        /// </summary>
        public const char RightShoe = '⊃';

        /// <summary>
        /// Intersection
        /// </summary>
        public const char UpShoe = '∩';

        /// <summary>
        /// Member, Enlist
        /// </summary>
        public const char Epsilon = '∊';

        /// <summary>
        /// Not, without
        /// </summary>
        public const char Tilde = '~';

        /// <summary>
        /// Less than
        /// </summary>
        public const char LeftCaret = '<';

        /// <summary>
        /// Greater than
        /// </summary>
        public const char RightCaret = '>';

        /// <summary>
        /// Or
        /// </summary>
        public const char DownCaret = '∨';

        /// <summary>
        /// And
        /// </summary>
        public const char UpCaret = '∧';

        /// <summary>
        /// Kept apart from UpCaret, because the ASCII caret and the logical-and symbol are
        /// different code points.
        /// </summary>
        public const char Circumflex = '^';

        /// <summary>
        /// Nor
        /// </summary>
        public const char DownCaretTilde = '⍱';

        /// <summary>
        /// Nand
        /// </summary>
        public const char UpCaretTilde = '⍲';

        /// <summary>
        /// Star Diaresis
        /// </summary>
        public const char StarDiaresis = '⍣';

        /// <summary>
        /// Each
        /// </summary>
        public const char Diaresis = '¨';

        /// <summary>
        /// Roll, deal.
        /// </summary>
        public const char Query = '?';

        /// <summary>
        /// Index function
        /// </summary>
        public const char Iota = '⍳';

        /// <summary>
        /// Replicate, reduce
        /// </summary>
        public const char Slash = '/';

        /// <summary>
        /// Replicate First
        /// </summary>
        public const char SlashBar = '⌿';

        /// <summary>
        /// Expand
        /// </summary>
        public const char Backslash = '\\';

        /// <summary>
        /// Expand First
        /// </summary>
        public const char BackslashBar = '⍀';

        /// <summary>
        /// Reverse Laterally
        /// </summary>
        public const char CircleStile = '⌽';

        /// <summary>
        /// Reverse Axis
        /// </summary>
        public const char CircleBar = '⊖';

        #endregion

        #region Operators

        /// <summary>
        /// This is the middle dot, not the ASCII Dot constant, so the two never match each other.
        /// </summary>
        public const char Product = '⋅';

        /// <summary>
        /// Jot is also a NodeType of its own, so the parser can recognise it without classing it as
        /// a function.
        /// </summary>
        public const char Jot = '∘';

        #endregion

        #region Punctuation

        /// <summary>
        /// Negation Sign
        /// </summary>
        public const char Overbar = '¯';

        /// <summary>
        /// 'general currency', 'currency'
        /// </summary>
        public const char Sol = '¤';

        #endregion

        #region Alphabets

        /// <summary>
        /// Digit constants run in order from Zero to Nine, so a range test from Zero to Nine picks
        /// out exactly the ASCII digits.
        /// </summary>
        public const char Zero = '0';
        public const char One = '1';
        public const char Two = '2';
        public const char Three = '3';
        public const char Four = '4';
        public const char Five = '5';
        public const char Six = '6';
        public const char Seven = '7';
        public const char Eight = '8';
        public const char Nine = '9';

        #endregion

        #region Miscellaneous

        /// <summary>
        /// Tab and Space are both whitespace that separates tokens.
        /// </summary>
        public const char Tab = '\t';

        public const char Space = ' ';

        /// <summary>
        /// Both cases of the letter are listed so that an exponent written either way can be
        /// recognised in a number.
        /// </summary>
        public const char lowerE = 'e';

        public const char upperE = 'E';

        public const char Hash = '#';

        /// <summary>
        /// Backtick, Hash and DoubleQuote have no APL meaning listed here, but they keep their own
        /// constants so each can be told apart.
        /// </summary>
        public const char Backtick = '`';

        public const char DoubleQuote = '"';

        public const char Quote = '\'';

        /// <summary>
        /// Starts a comment; text after it up to the end of the line can be skipped.
        /// </summary>
        public const char Comment = '⍝';

        /// <summary>
        /// '\x0D'
        /// </summary>
        public const char CarriageReturn = '\r';

        /// <summary>
        /// '\x0A'
        /// </summary>
        public const char NewLine = '\n';

        #endregion

        #region Expression Delimiters

        /// <summary>
        /// Expression separator
        /// </summary>
        public const char Diamond = '⋄';

        #endregion

        #region Variables

        /// <summary>
        /// Symbol reserved for the left argument
        /// </summary>
        public const char Alpha = '⍺';                                     

        /// <summary>
        /// Symbol reserved for the right argument
        /// </summary>
        public const char Omega = '⍵';                                     

        /// <summary>
        /// Empty numeric vector.
        /// </summary>
        public const char Zilde = '⍬';
        #endregion

        #region Brackets

        /// <summary>
        /// Brackets open and close in pairs, and each has a matching NodeType.
        /// </summary>
        public const char OpenParenthesis = '(';

        public const char CloseParenthesis = ')';

        public const char OpenBrace = '{';

        public const char CloseBrace = '}';

        public const char OpenBracket = '[';

        public const char CloseBracket = ']';

        /// <summary>
        /// Separates the entries of a bracket index list.
        /// </summary>
        public const char SemiColon = ';';

        #endregion

    }
}
