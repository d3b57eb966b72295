/*
 * A Node carrying an evaluated runtime value, with its NodeType chosen from the value's runtime
 * type so the binding tables can place it as a function, operator, nilad or array.
 */
using System;
using Telsalin.AplSharp.Interpreter.Parser;
using Telsalin.AplSharp.Interpreter.Runtime;
using System.Diagnostics.CodeAnalysis;

namespace Telsalin.AplSharp.Interpreter.Parser
{
    internal class RuntimeValueNode : Node
    {
        public RuntimeValueNode(object value) : base(GetNodeType(value)) { Value = value; }
        /// <summary>
        /// Keeps the replaced node's DebugInfo, so Text still shows that node's source.
        /// </summary>
        public RuntimeValueNode(Node baseNode, object value) : base(GetNodeType(value), baseNode.DebugInfo) { Value = value; }
        public object Value { get; private set; }
        /// <summary>
        /// Tests run in order and the first match wins; anything else, null included, becomes
        /// Array.
        /// </summary>
        private static NodeType GetNodeType(object value)
        {
            if (value is AplFunction) return NodeType.Function;
            if (value is CurriedAplFunction) return NodeType.MonadicFunction;
            if (value is AplMonadicOperator) return NodeType.MonadicOperator;
            if (value is AplDyadicOperator) return NodeType.DyadicOperator;
            if (value is AplNilad) return NodeType.Nilad;
            return NodeType.Array;
        }
    }
}
