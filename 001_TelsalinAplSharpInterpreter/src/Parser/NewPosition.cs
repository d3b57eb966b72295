/*
 * Pairs an integer index with a node; Invalid stands for no position, with index -1 and a new
 * Unknown node.
 */
using System;
using Telsalin.AplSharp.Interpreter.Parser;
using System.Diagnostics.CodeAnalysis;

namespace Telsalin.AplSharp.Interpreter.Parser
{
    internal struct NewPosition
    {
        public NewPosition(int index, Node newNode)
        {
            _NewNode = newNode;
            _Index = index;
        }
        private Node _NewNode;
        public Node NewNode { get { return _NewNode; } }

        private int _Index;
        public int Index { get { return _Index; } }
        public static NewPosition Invalid = new NewPosition(-1, new Node());
    }
}
