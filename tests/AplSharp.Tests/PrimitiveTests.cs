/*
 * Checks the primitive functions and operators by running each APL expression through
 * Session.Print and comparing the printed text with the expected string. The last theory calls
 * AplInterpreter.Interpret directly and expects an exception of a given type instead. The expected
 * strings follow the display conventions: ¯ for negatives, rows joined by a newline, nested items
 * padded with spaces, and index origin 0, so ⍳5 is 0 1 2 3 4.
 */
using System;
using Telsalin.AplSharp.Interpreter;
using Telsalin.AplSharp.Interpreter.Runtime;
using Xunit;

namespace AplSharp.Tests
{
    /// <summary>
    /// The primitives, each expression run in a session and compared with what it printed.
    /// </summary>
    public class PrimitiveTests
    {
        /// <summary>
        /// Worked cases: 24 60⊥1 30 is 1×60+30=90, and ⊤ turns 90 back into 1 30. 2!5 is 5 choose
        /// 2, which is 10. 12∨18 is the gcd 6 and 4∧6 is the lcm 12. 7|17 is the residue 3. ¯3○1 is
        /// the arctangent of 1, π÷4.
        /// </summary>
        [Theory]
        [InlineData("1+2", "3")]
        [InlineData("÷4", "0.25")]
        [InlineData("-3", "¯3")]
        [InlineData("×¯2 0 5", "¯1 0 1")]
        [InlineData("|¯3", "3")]
        [InlineData("⌊2.5", "2")]
        [InlineData("⌈2.5", "3")]
        [InlineData("7|17", "3")]
        [InlineData("1 2 3+10", "11 12 13")]
        [InlineData("(1 2)(3 4)+1", " 2 3  4 5 ")]
        [InlineData("2*10", "1024")]
        [InlineData("*1", "2.71828182845905")]
        [InlineData("⍟1", "0")]
        [InlineData("2⍟8", "3")]
        [InlineData("○1", "3.14159265358979")]
        [InlineData("2○0", "1")]
        [InlineData("¯3○1", "0.785398163397448")]
        [InlineData("!5", "120")]
        [InlineData("!0", "1")]
        [InlineData("2!5", "10")]
        [InlineData("12∨18", "6")]
        [InlineData("4∧6", "12")]
        [InlineData("0∨5", "5")]
        [InlineData("24 60⊥1 30", "90")]
        [InlineData("24 60⊤90", "1 30")]
        [InlineData("2*1 2 3", "2 4 8")]
        [InlineData("1 2 3∨4 6 9", "1 2 3")]
        public void ScalarArithmetic(string apl, string printed)
        {
            // Print normalises CRLF to LF and trims trailing newlines, so expected strings carry
            // neither.
            Assert.Equal(printed, Session.Print(apl));
        }

        /// <summary>
        /// 1=1.00000000000001 gives 1, so equality is expected to tolerate tiny differences. 'a'=97
        /// gives 0: a character never equals its code. (1=1)+1 gives 2: comparison results are
        /// ordinary numbers, and both ∧ and ^ act as logical and.
        /// </summary>
        [Theory]
        [InlineData("1 2 3=1 5 3", "1 0 1")]
        [InlineData("'a'=97", "0")]
        [InlineData("'abc'='b'", "0 1 0")]
        [InlineData("1 2 3≠1 5 3", "0 1 0")]
        [InlineData("1 2 3<2", "1 0 0")]
        [InlineData("1 2 3≤2", "1 1 0")]
        [InlineData("1 2 3>2", "0 0 1")]
        [InlineData("1 2 3≥2", "0 1 1")]
        [InlineData("1=1.00000000000001", "1")]
        [InlineData("~1 0", "0 1")]
        [InlineData("1 0 1∨0 0 1", "1 0 1")]
        [InlineData("1 0 1∧1 1 0", "1 0 0")]
        [InlineData("1 0 1^1 1 0", "1 0 0")]
        [InlineData("1 0⍲1 1", "0 1")]
        [InlineData("1 0⍱0 0", "0 1")]
        [InlineData("(1=1)+1", "2")]
        [InlineData("1 2≡1 2", "1")]
        [InlineData("1 2≢1 3", "1")]
        public void ComparisonAndLogic(string apl, string printed)
        {
            Assert.Equal(printed, Session.Print(apl));
        }

        /// <summary>
        /// Cases that pad or overrun: 5↑1 2 fills with zeros; 5↓1 2 3 drops past the end and leaves
        /// an empty vector of shape 0. ⊃(1 2)(3 4 5) pads the shorter row with 0. 1 0⊃(1 2)(3 4)
        /// picks item 1, then element 0 of it, which is 3.
        /// </summary>
        [Theory]
        [InlineData("⍴2 3⍴⍳6", "2 3")]
        [InlineData(",2 2⍴⍳4", "0 1 2 3")]
        [InlineData("1 2,3", "1 2 3")]
        [InlineData("(2 2⍴1)⍪3 4", "1 1\n1 1\n3 4")]
        [InlineData("⍴⍪1 2 3", "3 1")]
        [InlineData("2↑1 2 3", "1 2")]
        [InlineData("¯2↑1 2 3", "2 3")]
        [InlineData("5↑1 2", "1 2 0 0 0")]
        [InlineData("2 2↑3 3⍴⍳9", "0 1\n3 4")]
        [InlineData("↑1 2 3", "1")]
        [InlineData("2↓1 2 3 4", "3 4")]
        [InlineData("¯1↓1 2 3", "1 2")]
        [InlineData("1 1↓3 3⍴⍳9", "4 5\n7 8")]
        [InlineData("⍴5↓1 2 3", "0")]
        [InlineData("⊂1 2", " 1 2 ")]
        [InlineData("1⊃'ab' 'cd'", "cd")]
        [InlineData("1 0⊃(1 2)(3 4)", "3")]
        [InlineData("⊃(1 2)(3 4 5)", "1 2 0\n3 4 5")]
        [InlineData("1⌽1 2 3", "2 3 1")]
        [InlineData("¯1⌽1 2 3", "3 1 2")]
        [InlineData("⌽1 2 3", "3 2 1")]
        [InlineData("1⊖3 2⍴⍳6", "2 3\n4 5\n0 1")]
        [InlineData("⊖3 2⍴⍳6", "4 5\n2 3\n0 1")]
        [InlineData("⍉2 3⍴⍳6", "0 3\n1 4\n2 5")]
        [InlineData("≡(1 2)(3 4)", "2")]
        [InlineData("1⊣2", "1")]
        [InlineData("1⊢2", "2")]
        public void Structure(string apl, string printed)
        {
            // A multi-row result prints as lines joined by \n, matching the literal newlines in
            // these expectations.
            Assert.Equal(printed, Session.Print(apl));
        }

        /// <summary>
        /// 10 20 30⍳20 40 gives 1 3: a value that is not found gets the length of the left
        /// argument. In x←2 3⍴⍳6, x[1;2] is row 1, column 2, which is 5, and x[;1] takes column 1
        /// of both rows. The C# "\\" is a single backslash (expand).
        /// </summary>
        [Theory]
        [InlineData("⍳5", "0 1 2 3 4")]
        [InlineData("10 20 30⍳20 40", "1 3")]
        [InlineData("2 5∊1 2 3", "1 0")]
        [InlineData("∊(1 2)(3(4 5))", "1 2 3 4 5")]
        [InlineData("1 2∪2 3", "1 2 3")]
        [InlineData("∪1 2 1 3", "1 2 3")]
        [InlineData("1⌷10 20 30", "20")]
        [InlineData("1 2⌷3 3⍴⍳9", "5")]
        [InlineData("1 0 2/4 5 6", "4 6 6")]
        [InlineData("⍴1 0⌿2 3⍴⍳6", "1 3")]
        [InlineData("1 0 1\\4 5", "4 0 5")]
        [InlineData("1 0 1⍀2 2⍴⍳4", "0 1\n0 0\n2 3")]
        [InlineData("1 1 2 2⊂'abcd'", " ab  cd ")]
        [InlineData("1 1 0 2 2⊂⍳5", " 0 1  3 4 ")]
        [InlineData("x←2 3⍴⍳6 ⋄ x[1;2]", "5")]
        [InlineData("x←2 3⍴⍳6 ⋄ x[;1]", "1 4")]
        public void SearchAndSelection(string apl, string printed)
        {
            Assert.Equal(printed, Session.Print(apl));
        }

        /// <summary>
        /// Reductions fold from the right: -/1 2 3 is 1-(2-3)=2, and -\ gives each prefix folded
        /// the same way. +/⍬ gives the identity 0. 1 2 3+.×4 5 6 is 4+10+18=32. ((÷∘2)⍣{⍺&lt;1}) 10
        /// halves 10, 5, 2.5, 1.25, 0.625 and stops once the result is below 1.
        /// </summary>
        [Theory]
        [InlineData("-/1 2 3", "2")]
        [InlineData("+/2 3⍴⍳6", "3 12")]
        [InlineData("+⌿2 3⍴⍳6", "3 5 7")]
        [InlineData("+/5", "5")]
        [InlineData("+/⍬", "0")]
        [InlineData(",/'ab' 'cd'", " abcd ")]
        [InlineData("-\\1 2 3", "1 ¯1 2")]
        [InlineData("+⍀2 2⍴⍳4", "0 1\n2 4")]
        [InlineData("1 2∘.×1 2 3", "1 2 3\n2 4 6")]
        [InlineData("1 2 3+.×4 5 6", "32")]
        [InlineData("(2 2⍴1 2 3 4)+.×2 2⍴5 6 7 8", "19 22\n43 50")]
        [InlineData("3-⍨10", "7")]
        [InlineData("×⍨4", "16")]
        [InlineData("(2∘×) 5", "10")]
        [InlineData("(-∘|) ¯3", "¯3")]
        [InlineData("((2∘×)⍣3) 1", "8")]
        [InlineData("((÷∘2)⍣{⍺<1}) 10", "0.625")]
        [InlineData("(+/⍤1) 2 3⍴⍳6", "3 12")]
        [InlineData("{⍵×2}¨1 2 3", "2 4 6")]
        [InlineData("1 2,¨3 4", " 1 3  2 4 ")]
        public void Operators(string apl, string printed)
        {
            // Every operator case is judged only by its printed text.
            Assert.Equal(printed, Session.Print(apl));
        }

        /// <summary>
        /// These cases bypass Session and its console capture. xUnit's Assert.Throws(Type, …) needs
        /// the exact type, not a subclass. For example, 1 2/1 2 3 pairs 2 counts with 3 items, and
        /// 5⊃1 2 picks past a length of 2.
        /// </summary>
        [Theory]
        [InlineData("~2", typeof(DomainErrorException))]
        [InlineData("'a'*2", typeof(DomainErrorException))]
        [InlineData("9○1", typeof(DomainErrorException))]
        [InlineData("!¯1", typeof(DomainErrorException))]
        [InlineData("1.5/1", typeof(DomainErrorException))]
        [InlineData("1 2/1 2 3", typeof(LengthErrorException))]
        [InlineData("1 1 1\\1 2", typeof(LengthErrorException))]
        [InlineData("(2 2⍴1)+.×1 2 3", typeof(LengthErrorException))]
        [InlineData("(2 2⍴1)↑1", typeof(RankErrorException))]
        [InlineData("1 2 3⌷1 2", typeof(RankErrorException))]
        [InlineData("5⊃1 2", typeof(IndexErrorException))]
        [InlineData("↓1 2", typeof(SyntaxErrorException))]
        public void ErrorsOfThePrimitives(string apl, Type error)
        {
            // A fresh AplSpace per case keeps names from other cases out of reach.
            Assert.Throws(error, () => AplInterpreter.Interpret(apl, new AplSpace()));
        }
    }
}
