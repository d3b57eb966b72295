/*
 * Tests procedures written in braces, the type and message of each error, how results are
 * displayed, evaluation on a background worker that reports through a completion callback, and
 * many definitions made on parallel threads at once. Display cases go through Session.Print.
 * Error, background and concurrency cases call the interpreter directly, each with a new AplSpace.
 */
using System;
using System.Collections.Concurrent;
using System.ComponentModel;
using System.Threading;
using System.Threading.Tasks;
using Telsalin.AplSharp.Interpreter;
using Telsalin.AplSharp.Interpreter.Runtime;
using Xunit;

namespace AplSharp.Tests
{
    /// <summary>
    /// User-defined procedures, errors, display and background evaluation.
    /// </summary>
    public class SessionTests
    {
        /// <summary>
        /// Worked cases: f 4 with no left argument is expected to print just 4. 10 {…} 3
        /// accumulates 10+3+2+1=16. Recursing 10000 deep through ∇ is expected to finish. (×⍨
        /// twice) 3 squares twice: 9, then 81. (- both ×) 3 is (-3)×3=¯9. In h, the \n separates
        /// statements: a is 4 and b is 8.
        /// </summary>
        [Theory]
        [InlineData("f←{⍺+⍵} ⋄ 3 f 4", "7")]
        [InlineData("f←{⍺+⍵} ⋄ f 4", "4")]
        [InlineData("{⍵=0:1 ⋄ ⍵×∇ ⍵-1}5", "120")]
        [InlineData("{⍵=0:0 ⋄ ∇ ⍵-1}10000", "0")]
        [InlineData("10 {⍵=0:⍺ ⋄ (⍺+⍵) ∇ ⍵-1} 3", "16")]
        [InlineData("g←{⍵≤0:0 ⋄ 1+g ⍵-1} ⋄ g 3", "3")]
        [InlineData("{x→x×2}3", "6")]
        [InlineData("1 {a b→a+b} 2", "3")]
        [InlineData("{. → 42}", "42")]
        [InlineData("twice←{⍺ {f} ⍵ → f f ⍵} ⋄ (×⍨ twice) 3", "81")]
        [InlineData("both←{⍺ {f g} ⍵ → (f ⍵) g ⍵} ⋄ (- both ×) 3", "¯9")]
        [InlineData("h←{a←⍵+1\n b←a×2\n b} ⋄ h 3", "8")]
        public void UserDefinedProcedures(string apl, string printed)
        {
            Assert.Equal(printed, Session.Print(apl));
        }

        /// <summary>
        /// Each message is compared exactly; a value error names the missing name, as in Value
        /// error: y.
        /// </summary>
        [Theory]
        [InlineData("y", typeof(ValueErrorException), "Value error: y")]
        [InlineData("'a'+1", typeof(DomainErrorException), "Domain error")]
        [InlineData("1 2+1 2 3", typeof(LengthErrorException), "Length error")]
        [InlineData("(2 2⍴1)[1]", typeof(RankErrorException), "Rank error")]
        [InlineData("(⍳3)[5]", typeof(IndexErrorException), "Index error")]
        [InlineData("<3", typeof(SyntaxErrorException), "Syntax error")]
        [InlineData("(1+2", typeof(SyntaxErrorException), "Syntax error")]
        [InlineData("1 2 3~2", typeof(NonceErrorException), "Nonce error: Without")]
        public void ErrorsComeOutAsTheirTypes(string apl, Type type, string message)
        {
            // Assert.Throws returns the thrown exception, so its message can be checked next.
            var error = Assert.Throws(type, () => AplInterpreter.Interpret(apl, new AplSpace()));
            Assert.Equal(message, error.Message);
        }

        /// <summary>
        /// 0.1+0.2 is expected to print 0.3, so the display rounds. 1e20 prints with an uppercase
        /// E. An assignment such as x←5 prints nothing, so the trimmed output is empty.
        /// </summary>
        [Theory]
        [InlineData("⍳5", "0 1 2 3 4")]
        [InlineData("0.1+0.2", "0.3")]
        [InlineData("¯3", "¯3")]
        [InlineData("1e20", "1E20")]
        [InlineData("2 3⍴⍳6", "0 1 2\n3 4 5")]
        [InlineData("2 2⍴'ab',1 2", "a b\n1 2")]
        [InlineData("'abc'", "abc")]
        [InlineData("(1 2)(3 4)", " 1 2  3 4 ")]
        [InlineData("+", "+")]
        [InlineData("x←5", "")]
        public void ResultsAreDisplayed(string apl, string printed)
        {
            Assert.Equal(printed, Session.Print(apl));
        }

        /// <summary>
        /// result is compared only when no error is expected; a successful 1+2 must complete with a
        /// Result equal to the boxed int 3.
        /// </summary>
        [Theory]
        [InlineData("1+2", 3, null)]
        [InlineData("y", null, typeof(ValueErrorException))]
        public void BackgroundEvaluationCallsCompleted(string apl, object result, Type error)
        {
            RunWorkerCompletedEventArgs completed = null;
            // The callback runs off the test thread, so the event tells the test when completed
            // has been set.
            var done = new ManualResetEventSlim();
            AplInterpreter.InterpretInBackground_Blocking(apl, new AplSpace(), (sender, e) => { completed = e; done.Set(); });

            // A 30-second bound makes a callback that never comes fail the test instead of hanging
            // it.
            Assert.True(done.Wait(TimeSpan.FromSeconds(30)));
            // Error?.GetType() is null on success, which matches the null expected for 1+2.
            Assert.Equal(error, completed.Error?.GetType());
            // Reading Result on RunWorkerCompletedEventArgs throws when Error is set, hence the
            // guard.
            if (error == null)
                Assert.Equal(result, completed.Result);
        }

        [Fact]
        public void EvaluationsDefineProceduresAtOnce()
        {
            // Catching inside the loop lets every failure from every worker be collected, and lets
            // the remaining iterations still run.
            var errors = new ConcurrentQueue<Exception>();
            // 8 workers each run 3000 definitions, so definitions overlap in time. Each
            // definition's text differs by i.
            Parallel.For(0, 8, worker =>
            {
                for (int i = 0; i < 3000; i++)
                    try { AplInterpreter.Interpret("f←{⍵+" + i + "}", new AplSpace()); }
                    catch (Exception e) { errors.Enqueue(e); }
            });
            // The test passes only if none of the 24000 definitions threw.
            Assert.Empty(errors);
        }
    }
}
