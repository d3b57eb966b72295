/*
 * INodeStack over a Stack<Node>, so the top is the last node pushed. Pop and Peek on an empty
 * stack throw InvalidOperationException, as Stack<T> does.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;

namespace Telsalin.AplSharp.Interpreter.Parser
{
    [SuppressMessage("Microsoft.Naming", "CA1711:IdentifiersShouldNotHaveIncorrectSuffix")]
    internal class NodeStack : INodeStack
    {
        private Stack<Node> Stack = new Stack<Node>();

        public void Push(Node node)
        {
            Stack.Push(node);
        }

        public Node Pop()
        {
            return Stack.Pop();
        }

        public Node Peek()
        {
            return Stack.Peek();
        }

        public Node[] AsArray()
        {
            // CopyTo writes in pop order, so index 0 holds the top node.
            Node[] result = new Node[Stack.Count];
            Stack.CopyTo(result, 0);
            return result;
        }

        public int Count
        {
            get { return Stack.Count; }
        }
    }
}
