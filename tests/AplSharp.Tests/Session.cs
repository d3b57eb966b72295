using System.IO;
using Telsalin.AplSharp.Interpreter;
using Telsalin.AplSharp.Interpreter.Runtime;
using Xunit;

// AplConsole is static: no two tests may run at once.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace AplSharp.Tests
{
    /// <summary>
    /// Runs APL as a session does and gives back what the session printed.
    /// </summary>
    internal static class Session
    {
        public static string Print(string apl, AplSpace space = null)
        {
            var output = new StringWriter();
            AplConsole.Reset();
            AplConsole.Out = output;
            try
            {
                AplInterpreter.Interpret(apl, space ?? new AplSpace());
            }
            finally
            {
                AplConsole.Reset();
            }
            return output.ToString().Replace("\r\n", "\n").TrimEnd('\n');
        }
    }
}
