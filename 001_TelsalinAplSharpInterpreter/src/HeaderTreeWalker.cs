using System;
using System.Collections.Generic;
using Telsalin.AplSharp.Interpreter.Parser;

namespace Telsalin.AplSharp.Interpreter
{
    /// <summary>
    /// Flattens a header tree into a stack in left-to-right order, so the rightmost leaf ends up on
    /// top.
    /// </summary>
    internal class HeaderTreeWalker : Parser.INodeStack
    {
        private Stack<Node> Nodes = new Stack<Node>();

        public HeaderTreeWalker(Node headerNode)
        {
            AddToStack(headerNode);
        }

        /// <summary>
        /// Walks the tree adding the nodes to the stack.
        /// </summary>   
        private void AddToStack(Node node)
        {
            // A parenthesis is pushed whole rather than walked, which keeps its contents grouped
            // as one node.
            if (node.NodeType == NodeType.Parenthesis || node.Left == null)
            {
                Nodes.Push(node);
                return;
            }
            AddToStack(node.Left);
            if (node.Right != null)
                AddToStack(node.Right);
            // if we encountered a node of type procdef,
            // we need to add an extra CloseBrace node because
            // we know the function body will need it, and will
            // render invalid code if missing.
            if (node.NodeType == NodeType.ProcedureDefinition 
                && node.Right.NodeType != NodeType.CloseBrace)
                Nodes.Push(new Node(NodeType.CloseBrace));
        }

        #region INodeStack Members

        public Node Pop()
        {
            return Nodes.Pop();
        }

        public Node Peek()
        {
            return Nodes.Peek();
        }

        public void Push(Node node)
        {
            Nodes.Push(node);
        }

        public int Count
        {
            get
            {
                return Nodes.Count;
            }
        }

        public Node[] AsArray()
        {
            throw new NotSupportedException();
        }
        #endregion
    }

}
