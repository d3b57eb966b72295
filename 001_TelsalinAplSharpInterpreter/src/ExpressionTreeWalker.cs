/*
 * Presents a parsed expression to the parser as a node stack, where each Expression node is a link
 * whose Right holds an item and whose Left holds the rest of the stack. Peek and Pop both go
 * through GetTopNode, which evaluates value-bearing items with AplInterpreter.WalkTree and the
 * shared AplContext and puts the result back into the chain. Count is counted once from the tree,
 * then kept up to date by Pop and Push.
 */
using System;
using Telsalin.AplSharp.Interpreter.Parser;

namespace Telsalin.AplSharp.Interpreter
{
    internal class ExpressionTreeWalker : Parser.INodeStack
    {
        /// <summary>
        /// Null when the stack is empty; GetTopNode then throws.
        /// </summary>
        protected Node TopNode;
        protected AplContext Context;

        /// <summary>
        /// expressionNode must not be null, since CountNodes reads it at once.
        /// </summary>
        public ExpressionTreeWalker(Node expressionNode, AplContext context)
        {
            TopNode = expressionNode;
            Count = CountNodes();
            Context = context;
        }

        private Node GetTopNode()
        {
            if (TopNode == null)
                throw new InvalidOperationException("No more nodes available.");            
            // A link's item is its Right; a bare node is its own item.
            var node = TopNode.NodeType == NodeType.Expression ? TopNode.Right : TopNode;
            switch (node.NodeType)
            {
                case NodeType.LeftArgument:
                case NodeType.RightArgument:
                case NodeType.LeftOperand:
                case NodeType.RightOperand:
                case NodeType.ThisFunction:
                case NodeType.ThisOperator:
                case NodeType.Name:
                case NodeType.ProcedureDefinition:
                case NodeType.Parenthesis:
                case NodeType.Expression:
                    // These node kinds are evaluated at the moment they are read. The value then
                    // stands in the node's place, so a Peek and then a Pop evaluate it once.
                    node = new RuntimeValueNode(node, AplInterpreter.WalkTree(node, Context));
                    // The link is rebuilt with the same Left and DebugInfo, so the value replaces
                    // only the top item and the rest of the stack is kept.
                    TopNode = TopNode.NodeType == NodeType.Expression ? new Node(NodeType.Expression, TopNode.DebugInfo, TopNode.Left, node) : node;
                    break;
                // Zilde, SubscriptList and Index come back unevaluated, as does any kind not
                // listed here.
                case NodeType.Zilde:
                    break;
                case NodeType.SubscriptList:
                    break;
                case NodeType.Index:
                    break;
            }
            return node;
        }

        private int CountNodes()
        {
            // Each link holds one item in Right, and a bare node below the last link is one more
            // item. A bare node alone is itself the one item.
            Node node = TopNode;
            if (node.NodeType != NodeType.Expression)
                return 1;
            // For example, link E1 (Right a, Left E2) over E2 (Right c, Left bare b) counts 3.
            int count = 0;
            while (true)
            {
                count++;
                if (node.Left != null && node.Left.NodeType == NodeType.Expression)
                    node = node.Left;
                else
                    return node.Left == null ? count : count + 1;
            }
        }

        #region INodeStack Members

        public Node Pop()
        {
            var node = GetTopNode();
            TopNode = TopNode.Left;
            // Count is adjusted here, not counted again from the tree.
            Count--;
            return node;
        }

        public Node Peek()
        {
            return GetTopNode();
        }

        public void Push(Node node)
        {
            // On an empty stack the node becomes a bare top; otherwise a new link puts it above
            // the old top.
            if (TopNode == null)
                TopNode = node;
            else
                TopNode = new Node(NodeType.Expression, TopNode, node);
            Count++;
        }

        public int Count
        {
            get;
            private set;
        }

        public Node[] AsArray()
        {
            throw new NotSupportedException();
        }
        #endregion
    }

}
