using System;

namespace Telsalin.AplSharp.Interpreter.Parser
{
    public class Tokeniser
    {
        private Int32 Position;
        private String Text;
        private NodeStack Nodes;
        
        public INodeStack Tokenise(String apl)
        {
            this.Nodes    = new NodeStack();
            this.Position = 0;
                        
            this.Text = apl;

            // Every branch below must advance Position (or the loop never ends); an unrecognised
            // character consumes the rest of the text as one syntax error, which ends the loop.
            while (Position < apl.Length)
            {
                Char ch = this.Text[Position];

                switch (ch)
                {
                    // Monadic primitive operators
                    case '¨':   case '⍨':
                        AddNode(NodeType.MonadicPrimitiveOperator);
                        break;

                    // Dyadic primitive operators
                    case '⋅':   case '⍠':   case '⍣':   case '⍤':
                        AddNode(NodeType.DyadicPrimitiveOperator);
                        break;

                    // Primitive f(n)operators
                    case '/':   case '\\':  case '⌿':    case '⍀':
                        AddNode(NodeType.PrimitiveFoperator);
                        break;

                    // Primitive functions
                    case '-':   case '+':   case '×':   case '÷':   case '⌈':   case '⌊':   case '|':   case '⍳':
                    case '○':   case '*':   case '⍟':   case '!':   case '>':   case '<':   case '≥':   case '≤':   
                    case '=':   case '≠':   case '≡':   case '≢':   case '∨':   case '∧':   case '⍲':   case '⍱':   case '∊':   case '~':
                    case '⍴':   case ',':   case '⍪':   case '∪':   case '∩':   case '⊃':   case '↓':   case '↑':   case '⊂':
                    case '⌽':   case '⍉':   case '⊖':   case '⍋':   case '⍒':   case '^':   case '⊤':   case '⊥':   case '⌹':
                    case '⌷':   case '⍎':   case '⍕':   case '⊣':   case '⊢':   case '$':   case '¤':
                        AddNode(NodeType.PrimitiveFunction);
                        break;

                    // Jot
                    case '∘':
                        AddNode(NodeType.Jot);
                        break;
                        
                    // Global space
                    case '#':
                        AddNode(NodeType.GlobalSpace);
                        break;

                    // Literals / Constants
                    case '¯':   case '0':   case '1':   case '2':   case '3':   case '4':   case '5':   case '6':   case '7':   case '8':   case '9':
                        AddNumber();
                        break;

                    // Number starting with a dot, or a dot
                    case '.':
                        AddNumberOrDot();
                        break;

                    // Escape
                    case '`':
                        AddNode(NodeType.Escape);
                        break;

                    // Strings and character constants
                    case '"':
                        AddTextToken(NodeType.String, '"');
                        break;
                        
                    case '\'':
                        AddTextToken(NodeType.CharacterConstant, '\'');
                        break;

                    // Expression separators
                    case '\n':  case '\r':  case '⋄':
                        AddBreak();
                        break;
                        
                    // Comments
                    case '⍝':
                        AddComment();
                        break;

                    // Assignment
                    case '←':
                        AddNode(NodeType.AssignmentArrow);
                        break;

                    // Header separator (niladic/dfn)
                    case '→':
                        AddNode(NodeType.HeaderSeparator);
                        break;

                    // Self reference (function or operator)
                    case '∇':
                        AddSingleOrDoubleCharNode('∇', NodeType.ThisFunction, NodeType.ThisOperator);
                        break;

                    // Braces
                    case '{':
                        AddNode(NodeType.OpenBrace);
                        break;
                    case '}':
                        AddNode(NodeType.CloseBrace);
                        break;

                    // Quad name
                    case '⎕':
                        AddNode(NodeType.QuadName, this.GetNameLength());
                        break;

                    // Square brackets
                    case '[':
                        AddNode(NodeType.OpenBracket);
                        break;

                    case ']':
                        AddNode(NodeType.CloseBracket);
                        break;

                    // Parentheses
                    case '(':
                        AddNode(NodeType.OpenParenthesis);
                        break;

                    case ')':
                        AddNode(NodeType.CloseParenthesis);
                        break;

                    // Subscript list
                    case ';':
                        AddNode(NodeType.SubscriptList);
                        break;
                        
                    // The left argument token (alpha)
                    case '⍺':
                        AddSingleOrDoubleCharNode('⍺', NodeType.LeftArgument, NodeType.LeftOperand);
                        break;
                    
                    // The right argument token (omega)
                    case '⍵':
                        AddSingleOrDoubleCharNode('⍵', NodeType.RightArgument, NodeType.RightOperand);
                        break;
                        
                    // Zilde
                    case '⍬':
                        AddNode(NodeType.Zilde);
                        break;

                    // Blank / white space
                    case ' ':   case '\t':
                        this.Position++;
                        break;
                    
                    case ':':
                        AddControlStructureOrGuard();
                        break;
                    
                    default:
                        // Anything not matched above, such as letters, starts a name if allowed,
                        // otherwise a syntax error is emitted.
                        if (ch.IsNameStartCharacter())
                            AddNode(NodeType.Name, this.GetNameLength());
                        else
                            this.AddSyntaxError();
                        
                        break;
                }
            }

            return Nodes;
        }

        
        // Pushes a new node with the current char and advances the position
        private void AddNode(NodeType nodeType)
        {
            AddNode(nodeType, 1);
        }

        // Creates a new node of the given type that represents the set of tokens 
        // starting at the current Position including [length] character tokens.
        private void AddNode(NodeType nodeType, Int32 length)
        {
            // The node records the source text, start and length, so callers can point back at the
            // exact characters.
            this.Nodes.Push(new Node(nodeType, new DebugInformation(this.Text, this.Position, length)));
            
            // Moving past the whole token here is what keeps the main loop progressing.
            this.Position += length;
        }

        // At the current position an APL number (beginning with optional macron) starts
        // It's legal syntax is:
        // ¯? [0-9]+ ( . [0-9]+)? ( E ¯? [0-9]+)? | ¯
        private void AddNumber()
        {
            // A decimal point is allowed until the first dot or an exponent.
            Boolean decimalSeparatorAllowed = true;
            Boolean macronFound = false;
            // Any character that cannot continue the number ends it.
            Boolean endOfNumber = false;
            Boolean exponentFound = false;
            Int32 length = 0;

            // scan the whole number as text
            for (Int32 p = this.Position; p < this.Text.Length; p++)
            {
                switch (this.Text[p])
                {
                    case '¯' :
                        // Macron must be in the beginning, i.e. first char after position
                        if (!macronFound && (this.Position == p))
                        {
                            macronFound = true;
                        }
                        else
                        {
                            endOfNumber = true;
                        }

                        break;

                    case '.':
                        if (decimalSeparatorAllowed)
                        {
                            decimalSeparatorAllowed = false;
                        }
                        else
                        {
                            // A second dot, or a dot after the exponent, turns the part scanned so
                            // far into a syntax error. For "1.2.3" this covers "1.2", and the next
                            // loop sees ".3".
                            this.AddNode(NodeType.SyntaxError, length);
                            return;
                        }

                        break;

                    case 'e':
                    case 'E':
                        // A second E ends the number without being consumed.
                        if (exponentFound)
                        {
                            endOfNumber = true;
                        }
                        else
                        {
                            exponentFound = true;
                            decimalSeparatorAllowed = false;   // not allowed after exp
                            var next = p + 1;

                            // A macron right after E is the exponent's sign, so it is consumed
                            // here and does not end the number.
                            if ((next < this.Text.Length) && (this.Text[next] == '¯'))
                            {
                                length++;
                                p++;
                            }
                        }

                        break;

                    case '0':   case '1':   case '2':   case '3':   case '4':
                    case '5':   case '6':   case '7':   case '8':   case '9':
                        break;

                    default:
                        endOfNumber = true;
                        break;
                }

                if (endOfNumber)
                {
                    break;
                }
                else
                {
                    length++;
                }
            }

            // A lone "¯" gives a Number node of length 1.
            this.AddNode(NodeType.Number, length);
            return;
        }

        private void AddNumberOrDot()      // starting with dot (.)
        {
            var next = Position + 1;

            // A dot becomes a number only when a digit follows: ".5" is a number, while "."
            // followed by anything else or at the end of the text is a Dot.
            if (next < Text.Length)
            {
                switch (this.Text[next])
                {
                    case '0' : case '1' : case '2' : case '3' : case '4':
                    case '5' : case '6' : case '7' : case '8' : case '9':
                        AddNumber();
                        return;
                }
            }

            AddNode(NodeType.Dot);
        }

        private void AddTextToken(NodeType nodeType, Char quoteCharacter)
        {
            var length = this.GetLengthOfQuotedToken(quoteCharacter);

            // An opening quote at the end of the text gives length 1. An unclosed literal runs to
            // the end of the text and ends in no quote or in a doubled one: the quotes after the
            // opening one close it only when they are odd in number. Both cases become a syntax
            // error over that span.
            var end = this.Position + length - 1;
            while (end > this.Position && Text[end] == quoteCharacter)
                end--;
            if (length < 2 || (this.Position + length - 1 - end) % 2 == 0)
            {
                this.AddNode(NodeType.SyntaxError, length);
                return;
            }

            this.AddNode(nodeType, length);
        }

        /// <summary>
        /// Returns the length including both quotes; a doubled quote inside stands for one quote
        /// character, so 'it''s' has length 7.
        /// </summary>
        private Int32 GetLengthOfQuotedToken(Char quoteCharacter)
        {
            if (this.Text[this.Position] != quoteCharacter)
            {
                return 0;
            }
            
            Int32 length = 1;

            for (Int32 p = this.Position + 1; p < this.Text.Length; p++)
            {
                length++;

                // current char equals quote char
                if (this.Text[p] == quoteCharacter)
                {
                    // Look one character ahead: a second quote is an escaped quote and scanning
                    // continues, anything else means the first quote closed the literal.
                    p++;

                    if (p < this.Text.Length)
                    {
                        // next char is no quote char, must have been the last quote then
                        if (this.Text[p] != quoteCharacter)
                        {
                            break;
                        }

                        length++;
                    }
                }
            }

            return length;
        }


        private int GetNameLength()
        {
            // The first character (⎕ or a name start) is taken without checking, so the length is
            // at least 1.
            int p = this.Position + 1;

            while (p < this.Text.Length)
            {
                if (!this.Text[p].IsNamePartCharacter()) 
                    break;
                
                p++;
            }

            return p - this.Position;
        }

        // Skips the current position to the end of the comment
        private void AddComment()
        {
            Int32 p = this.Position + 1;

            while ((p < this.Text.Length) && !this.Text[p].IsLineEnd())
            {
                p++;
            }

            this.Position = p;
        }

        private void AddBreak()
        {
            Int32 p = this.Position + 1;  // current pos must contain a line end or diamond

            // A run of line ends and diamonds collapses into one separator covering the whole run.
            while (p < this.Text.Length && this.Text[p].IsLineEndOrDiamond())
                p++;

            // If the previous node is already a separator (for example blanks or a comment sat
            // between two line ends), the run is skipped so that separators never appear twice in
            // a row.
            if (this.Nodes.Count > 0 && this.Nodes.Peek().NodeType == NodeType.ExpressionSeparator)
                this.Position = p;
            else
                this.AddNode(NodeType.ExpressionSeparator, p - this.Position);
        }

        private void AddControlStructureOrGuard()
        {
            // This is the length of ":endwhile", the longest keyword checked.
            const Int32 MAXLENGTH = 9;

            Int32 restLength = this.Text.Length - this.Position;
            String text = this.Text.Substring(this.Position, Math.Min(restLength, MAXLENGTH));

            // Longer keywords must be tested before their prefixes (":endwhile" and ":endwith"
            // before ":end", ":while" before ":with"). There is no check for a word boundary, so
            // ":endif" yields End followed by the name "if".
            if (text.StartsWith(":endwhile", StringComparison.OrdinalIgnoreCase))
                AddNode(NodeType.EndWhile, 9);
            else if (text.StartsWith(":endwith", StringComparison.OrdinalIgnoreCase))
                AddNode(NodeType.EndWith, 8);
            else if (text.StartsWith(":end", StringComparison.OrdinalIgnoreCase))
                AddNode(NodeType.End, 4);
            else if (text.StartsWith(":while", StringComparison.OrdinalIgnoreCase))
                AddNode(NodeType.While, 6);
            else if (text.StartsWith(":with", StringComparison.OrdinalIgnoreCase))
                AddNode(NodeType.With, 5);
            else if (text.StartsWith(":return", StringComparison.OrdinalIgnoreCase))
                AddNode(NodeType.Return, 7);
            else
                AddNode(NodeType.Colon);
        }

        // Some nodes can be single or double characters, depending on whether there are two consecutive in the text.
        private void AddSingleOrDoubleCharNode(Char secondCharacter, NodeType singleType, NodeType doubleType)
        {
            var p = this.Position + 1;

            if ((p < this.Text.Length) && (this.Text[p] == secondCharacter))
                AddNode(doubleType, 2);
            else
                AddNode(singleType);  // default length is 1 (single character)
        }

        private void AddSyntaxError()
        {
            this.AddNode(NodeType.SyntaxError, this.Text.Length - this.Position);
        }

    } // Tokeniser
}  // Parser
