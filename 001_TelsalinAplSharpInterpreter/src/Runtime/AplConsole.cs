/*
 * Routes interpreter output through a global TextWriter and a formatter; a null writer or a null
 * formatter silences output. Every WriteLine returns its argument unchanged, so a call can wrap a
 * value inside an expression and pass it on. The typed overloads format their value first, then
 * hand the string to the string overload, which does the actual write. Both properties are static
 * and shared by all callers.
 */
using System.IO;
using System.Dynamic;
using System.Diagnostics.CodeAnalysis;

using Telsalin.AplSharp.Interpreter.Runtime;

namespace Telsalin.AplSharp.Interpreter.Runtime {
    public static class AplConsole {

        /// <summary>
        /// A TextWriter to write to - if null, no output is generated.
        /// </summary>
        public static TextWriter Out { get; set; }

        /// <summary>
        /// An IDisplayFormat interface to use for formatting values.  If null, no output is generated.
        /// </summary>
        internal static IDisplayFormat DisplayFormat { get; set; }

        /// <summary>
        /// Resets the console to the default format and no output.
        /// </summary>
        public static void Reset() {
            // Default state: formatting is on, but output is discarded until Out is assigned.
            AplConsole.Out = null;
            AplConsole.DisplayFormat = new DisplayFormat();
        }

        public static string WriteLine(string value) {
            if (AplConsole.DisplayFormat == null)
                return value;
            
            if (AplConsole.Out == null) 
                return value;
            
            // A null string still produces an empty line.
            if (value == null)
                AplConsole.Out.WriteLine("");
            else
                AplConsole.Out.WriteLine(value);
            
            return value;
        }

        public static int WriteLine(int value) {
            if (DisplayFormat == null)
                return value;

            // Formatting runs even when Out is null. Only the write itself is skipped, inside the
            // string overload.
            string output = DisplayFormat.Format(value);
            WriteLine(output);
            return value;
        }

        public static double WriteLine(double value) {
            if (DisplayFormat == null)
                return value;

            string output = DisplayFormat.Format(value);
            WriteLine(output);
            return value;
        }

        public static AplArray WriteLine(AplArray value) {
            if (DisplayFormat == null)
                return value;

            string output = DisplayFormat.Format(value);
            WriteLine(output);
            return value;
        }

        public static char WriteLine(char value) {
            if (DisplayFormat == null)
                return value;

            string output = DisplayFormat.Format(value);
            WriteLine(output);
            return value;
        }

        public static object WriteLine(object value) {
            if (DisplayFormat == null)
                return value;

            string output = DisplayFormat.Format(value);
            WriteLine(output);
            return value;
        }
    }

}
