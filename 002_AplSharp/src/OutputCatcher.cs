using System;
using System.IO;

namespace AplSharp
{
    public delegate void WriteTextDelegate(String text);

    /// <summary>
    /// Forwards interpreter console output to a callback instead of buffering it in the writer.
    /// </summary>
    internal class OutputCatcher : StringWriter
    {
        WriteTextDelegate WriteText;

        public OutputCatcher(WriteTextDelegate handler)
        {
            WriteText = handler;
        }

        /// <summary>
        /// Custom implementation of WriteLine because the StringWriter will put some \r\n fields 
        /// into the string, which will be replaced with \n\n!
        /// </summary>
        /// <param name="text">The string to print</param>
        public override void WriteLine(string text)
        {
            // The newline is sent as its own "\n" so the display never sees the writer's "\r\n"
            // pair, which would become two newlines.
            WriteText(text);
            WriteText("\n");
        }
    }
}
