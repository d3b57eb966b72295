/*
 * Records a span of a source string by start and length, and merges the spans of two nodes. Node's
 * two-child constructor uses this to give a parent the extent of its children.
 */
using System;
using System.Diagnostics.CodeAnalysis;

namespace Telsalin.AplSharp.Interpreter.Parser
{
    public class DebugInformation
    {
        public DebugInformation(string source, int startPosition, int count)
        {
            Source = source;
            StartPosition = startPosition;
            Count = count;
        }

        public string Source { get; private set; }
        public int StartPosition { get; private set; }
        public int Count { get; private set; }
        /// <summary>
        /// Substring throws ArgumentOutOfRangeException unless StartPosition and Count lie within
        /// Source.
        /// </summary>
        public string Text { get { return Source.Substring(StartPosition, Count); } }

        internal static DebugInformation CombineDebugInformation(Node left, Node right)
        {
            // null on either side returns the other side
            if (left == null)
            {
                if (right == null) 
                    return null;
                return right.DebugInfo;
            }
            if (right == null)
                return left.DebugInfo;
            DebugInformation debug = left.DebugInfo;
            // A left node without DebugInfo gives null even when the right one has some, and spans
            // from different Source strings give null too.
            if (debug == null)
                return null;
            string source = debug.Source;
            int start = debug.StartPosition;
            int count = debug.Count;
            if (right.DebugInfo == null)
                return debug;
            debug = right.DebugInfo;
            if (source != debug.Source)
                return null;
            // For a left span at 5 of length 3 and a right span at 2 of length 2, start is 2 and
            // count is max(8, 4) - 2 = 6.
            start = Math.Min(start, debug.StartPosition);
            // The left span's end is taken from its own start, not from the lowered one.
            count = Math.Max(left.DebugInfo.StartPosition + count, debug.StartPosition + debug.Count) - start;
            return new DebugInformation(source, start, count);
        }
    }
}
