/*
 * Null-tolerant type tests: a null node counts as neither an ExpressionSeparator nor an
 * ExpressionList.
 */
namespace Telsalin.AplSharp.Interpreter.Parser
{
    internal static class NodeExtensions
    {
        public static bool IsExpressionSeparator(this Node node)
        {
            return node != null && node.NodeType == NodeType.ExpressionSeparator;
        }

        public static bool IsExpressionList(this Node node)
        {
            return node != null && node.NodeType == NodeType.ExpressionList;
        }
    }
}
