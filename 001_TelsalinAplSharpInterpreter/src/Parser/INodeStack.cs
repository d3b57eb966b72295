using System.Diagnostics.CodeAnalysis;

namespace Telsalin.AplSharp.Interpreter.Parser
{
    /// <summary>
    /// Intermediate language access interface representing the AST node stack during parsing.
    /// </summary>
    [SuppressMessage("Microsoft.Naming", "CA1711:IdentifiersShouldNotHaveIncorrectSuffix")]
    public interface INodeStack
    {

        /// <summary>
        /// Returns (and removes) a node from the head of the stack. 
        /// </summary>
        /// <returns>The node at the head of stack.</returns>
        Node Pop();

        /// <summary>
        /// Returns (but does not remove) a node from the head of the stack.
        /// </summary>
        /// <returns>The node at the head of stack.</returns>
        Node Peek();

        /// <summary>
        /// Pushes a node to the head of the stack.
        /// </summary>
        /// <param name="node">The node to add to the head of the stack.</param>
        void Push(Node node);

        /// <summary>
        /// Reports the number of items currently on the stack. 
        /// </summary>
        int Count { get; }

        /// <summary>
        /// Returns an array copy of the stack with index 0 corresponding to stack level 1, the item most recently pushed onto the stack.
        /// </summary>
        /// <returns>An array Node copy.</returns>
        Node[] AsArray();
    }

}
