/*
 * Parse tree node holding a NodeType, optional Left and Right children, and optional
 * DebugInformation locating it in the source. The two-child constructor derives the span from the
 * children via CombineDebugInformation, and neither children nor span can change afterwards.
 * Unknown and ParserEndstop are shared instances, which the parser recognises by NodeType.
 */
using System.Diagnostics.CodeAnalysis;

namespace Telsalin.AplSharp.Interpreter.Parser
{
    public class Node
    {
        public Node() : this(NodeType.Unknown) { }
        public Node(NodeType type) : this(type, null, null) { }
        public Node(NodeType type, DebugInformation debugInfo) : this(type, debugInfo, null, null) { }
        public Node(NodeType type, Node left, Node right)
            : this(type, DebugInformation.CombineDebugInformation(left, right), left, right) { }

        public Node(NodeType type, DebugInformation debugInfo, Node left, Node right)
        {
            _DebugInfo = debugInfo;
            NodeType = type;
            Left = left;
            Right = right;
        }

        private DebugInformation _DebugInfo;
        public DebugInformation DebugInfo { get { return _DebugInfo; } }
        public string Text { get { return DebugInfo != null ? DebugInfo.Text : ""; } }

        private static Node _Unknown = new Node(NodeType.Unknown);
        private static Node _ParserEndstop = new Node(NodeType.ParserEndstop);

        internal static Node Unknown { get { return _Unknown; } }
        internal static Node ParserEndstop { get { return _ParserEndstop; } }

        /// <summary>
        /// Names, numbers and primitives add their source text, so a Number node over the text 12
        /// prints as Number(12). Other types print the type name alone, and a node without
        /// DebugInfo adds empty parentheses.
        /// </summary>
        public override string ToString()
        {
            string result = NodeType.ToString();
            switch (NodeType)
            {
                case NodeType.Name:
                case NodeType.Number:
                case NodeType.PrimitiveFunction:
                case NodeType.PrimitiveFoperator:
                case NodeType.MonadicPrimitiveOperator:
                case NodeType.DyadicPrimitiveOperator:
                    result += "(" + Text + ")";
                    break;
                default:
                    break;
            }
            return result;
        }

        public NodeType NodeType { get; protected set; }
        public Node Left { get; private set; }
        public Node Right { get; private set; }
    }
}
