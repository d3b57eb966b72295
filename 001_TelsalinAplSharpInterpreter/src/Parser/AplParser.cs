/*
 * Builds a tree of Node objects from a token stack by repeated pairwise reduction, with the
 * grouping decided by a binding table given as a function. The string overload tokenises and calls
 * the stack overload, which uses StructuralBinding with bracket matching on; ExpressionBinding and
 * ProcedureHeaderBinding share the signature of the Func parameter of the three-argument Parse.
 * Each table maps node types to a smaller set of categories and returns a strength plus the type
 * of the node a merge creates, with EndStop, strength -1, for a missing neighbour. Merged pairs a
 * table does not accept get the type SyntaxError, so errors show up as nodes in the returned tree.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Collections.Generic;

namespace Telsalin.AplSharp.Interpreter.Parser
{
    /// <summary>
    /// Parses by repeated reduction. Tokens are popped from the end of the input; a side stack
    /// called right holds nodes that are waiting for a stronger binding further left. Each step
    /// compares the binding of (left, current) with that of (current, right), and the stronger pair
    /// is merged first.
    /// </summary>
    public static class AplParser
    {
        /// <summary>
        /// The text is tokenised into a node stack by a new Tokeniser made for this call, and the
        /// stack overload does the rest.
        /// </summary>
        public static Node Parse(string apl)
        {
            Tokeniser tk = new Tokeniser();
            INodeStack tokens = tk.Tokenise(apl);
            return Parse(tokens);
        }

        /// <summary>
        /// Structural pass: StructuralBinding decides the grouping, and bracket, parenthesis and
        /// brace pairs are matched. The given stack is consumed, since the parse pops from it and
        /// pushes intermediate nodes back onto it.
        /// </summary>
        public static Node Parse(INodeStack tokens)
        {
            return Parse(tokens, StructuralBinding, true);
        }
        /// <summary>
        /// GetBinding(left, right) scores each adjacent pair: the higher Strength merges first, and
        /// ResultType becomes the merged node's type. A missing neighbour is passed as
        /// Node.ParserEndstop, which all three tables here answer with EndStop at -1. With
        /// matchBrackets false the bracket step is skipped, and bracket tokens are scored like any
        /// other node. The top of tokens is treated as the rightmost token.
        /// </summary>
        internal static Node Parse(INodeStack tokens, Func<Node, Node, Binding> GetBinding, bool matchBrackets)
        {
            // Zero tokens return the shared Node.Unknown instance. A single token comes back
            // untouched, without consulting GetBinding, so it is never wrapped in a SyntaxError
            // node.
            switch (tokens.Count)
            {
                case 0: 
                    return Node.Unknown;
                case 1: 
                    return tokens.Pop();
                default: break;
            }
            // Seeding right with the rightmost token gives the first window a real right
            // neighbour.
            Stack<Node> right = new Stack<Node>();
            right.Push(tokens.Pop());
            // A count is never negative, so this condition always holds and the loop ends only
            // through the break below.
            while (tokens.Count >= 0)
            {
                // The window is leftNode, currentNode, rightNode. rightNode comes from right and
                // the other two from tokens, with the shared ParserEndstop node standing in for a
                // missing neighbour.
                Node rightNode = right.Count > 0 ? right.Pop() : Node.ParserEndstop;
                Node currentNode = tokens.Pop();
                Node leftNode = tokens.Count > 0 ? tokens.Pop() : Node.ParserEndstop;
                // With nothing on either side, currentNode is the fully reduced result. It goes
                // onto right because the code after the loop reads the result from there.
                if (leftNode.NodeType == NodeType.ParserEndstop && rightNode.NodeType == NodeType.ParserEndstop)
                {
                    right.Push(currentNode);
                    break;
                }
                // Bracket grouping runs before any scoring. StructuralBinding scores every pair
                // that has an open or close token at 0 as a SyntaxError, or at -1 beside an
                // endstop, so brackets could not otherwise gather their contents.
                if (matchBrackets)
                {
                    // The first call that returns true wins. OpenBrace with HeaderSeparator is
                    // tried before OpenBrace with CloseBrace, so a brace whose contents end at a
                    // header separator becomes a ProcedureHeader, which the fourth call later
                    // closes with CloseBrace into a ProcedureDefinition. A brace with no separator
                    // reaches the fifth call.
                    if (MatchBrackets(right, ref leftNode, currentNode, rightNode, NodeType.OpenBracket, NodeType.CloseBracket, NodeType.Index)
                        || MatchBrackets(right, ref leftNode, currentNode, rightNode, NodeType.OpenParenthesis, NodeType.CloseParenthesis, NodeType.Parenthesis)
                        || MatchBrackets(right, ref leftNode, currentNode, rightNode, NodeType.OpenBrace, NodeType.HeaderSeparator, NodeType.ProcedureHeader)
                        || MatchBrackets(right, ref leftNode, currentNode, rightNode, NodeType.ProcedureHeader, NodeType.CloseBrace, NodeType.ProcedureDefinition)
                        || MatchBrackets(right, ref leftNode, currentNode, rightNode, NodeType.OpenBrace, NodeType.CloseBrace, NodeType.ProcedureDefinition))
                    {
                        // MatchBrackets may replace leftNode with a combined node. That node goes
                        // back onto tokens so it is reconsidered as a single operand. With nothing
                        // further left, the pair just formed on right goes back in its place.
                        tokens.Push(leftNode.NodeType != NodeType.ParserEndstop ? leftNode : right.Pop());
                        // After a ProcedureHeader forms, the next deferred node comes back above
                        // it, so the next window is header, body, CloseBrace and the fourth call
                        // can close it. For OpenBrace, X, HeaderSeparator, Y, CloseBrace, with X
                        // and Y single nodes, ProcedureHeader(OpenBrace, X) forms, Y is moved
                        // back, and ProcedureDefinition(ProcedureHeader, Y) results. Without this
                        // step the header would be current with nothing on its left and would
                        // merge with Y as a SyntaxError node.
                        if (leftNode.NodeType == NodeType.ProcedureHeader && right.Count > 0) { tokens.Push(right.Pop()); }
                        continue;
                    }
                }

                // Both pairs are scored by the same table. Under StructuralBinding for x,
                // AssignmentArrow, 1: arrow then 1 scores 5 and x then arrow scores 8, so the
                // window moves left. x and the arrow then merge into Assignment and 1 is brought
                // back. Assignment then Expression scores 4, and the result is
                // Expression(Assignment(x, arrow), 1).
                Binding rightBinding = GetBinding(currentNode, rightNode);
                Binding leftBinding = GetBinding(leftNode, currentNode);

                // The left pair binds more strongly: current and rightNode wait on right, and
                // leftNode is pushed back on tokens to merge first.
                if (leftBinding.Strength > rightBinding.Strength)
                {
                    // An endstop is never pushed here, so an empty right keeps meaning there is no
                    // real right neighbour.
                    if (rightNode.NodeType != NodeType.ParserEndstop)
                        right.Push(rightNode);
                    right.Push(currentNode);
                    // leftNode becomes current next time, and the currentNode just deferred
                    // returns as rightNode: the window slides one place left.
                    tokens.Push(leftNode);
                    continue;
                }

                // The right pair binds more strongly: current and rightNode merge into a new
                // node, and leftNode is pushed back on tokens.
                else if (leftBinding.Strength < rightBinding.Strength)
                {
                    // leftNode, if real, goes back beneath the merged node so the two can be
                    // weighed against each other next.
                    if (leftNode.NodeType != NodeType.ParserEndstop)
                        tokens.Push(leftNode);
                    // The merged node has currentNode and rightNode as children, ResultType as its
                    // type and a debug span over both. For a, ExpressionSeparator, b under
                    // StructuralBinding, separator then b scores 2 against a then separator at 1.
                    // So ExpressionList(separator, b) forms first and then joins a at 3, giving
                    // ExpressionList(a, ExpressionList(separator, b)).
                    tokens.Push(new Node(rightBinding.ResultType, currentNode, rightNode));
                    // The nearest deferred node is brought back above the merged node, so the next
                    // window weighs the new node, now on the left, against what was waiting to its
                    // right.
                    if (right.Count > 0)
                    {
                        tokens.Push(right.Pop());
                    }
                    continue;
                }

                // merge left and right are equal strength with nothing on the left
                if (leftBinding.Strength == 0 && tokens.Count == 0)
                {
                    if (leftNode.NodeType != NodeType.ParserEndstop)
                        tokens.Push(leftNode);
                    // No continue is needed: the loop runs again with this node as the next
                    // current.
                    tokens.Push(new Node(NodeType.SyntaxError, currentNode, rightNode));
                }

                // merge left and right are equal strength with stuff on the left
                else
                {
                    // Ties defer leftward, so equal strengths group from the left. Take names a,
                    // b, c under StructuralBinding, all Expression with a mutual strength of 7. c
                    // and b are deferred, then a and b merge because the endstop left of a scores
                    // -1. c is brought back, and the result is Expression(Expression(a, b), c). A
                    // tie at 0 with tokens still left also lands here, which is how a close token
                    // and what follows it are set aside until the contents before it are matched.
                    if (rightNode.NodeType != NodeType.ParserEndstop)
                        right.Push(rightNode);
                    right.Push(currentNode);
                    tokens.Push(leftNode);
                    continue;
                }
            }
            // One node left on right is the result.
            if (right.Count == 1)
            {
                return right.Pop();
            }
            else if (right.Count == 0)
            {
                // An empty right gives a bare SyntaxError node without children.
                return new Node(NodeType.SyntaxError);
            }
            // With several nodes left, the top of right (the last one pushed) and its bottom (the
            // earliest deferred) become the children of a SyntaxError node, and the nodes between
            // are popped and dropped. This can happen because MatchBrackets may push a
            // ParserEndstop node onto right. Popping it looks like an empty right, so the loop can
            // stop with real nodes beneath it.
            Node rightMost = right.Pop();
            Node severed = right.Pop();
            while (right.Count > 0)
                severed = right.Pop();
            return new Node(NodeType.SyntaxError, rightMost, severed);
        }

        /// <summary>
        /// leftNode is the next token to the left, and rightNode the node taken from the right
        /// stack. A true result tells the caller to push leftNode back and continue.
        /// </summary>
        private static bool MatchBrackets(Stack<Node> rightStack, ref Node leftNode, Node currentNode, Node rightNode, NodeType openType, NodeType closeType, NodeType newType)
        {
            // Here an open token is directly followed by its close token, with currentNode the
            // open one. The pair becomes one node on right, and the caller then restores leftNode,
            // or moves this node to tokens when nothing is left.
            if (currentNode.NodeType == openType && rightNode.NodeType == closeType)
            {
                rightStack.Push(new Node(newType, currentNode, rightNode));
                return true;
            }
            // With the open token on the left, currentNode is either the single node inside the
            // pair or the close token itself.
            if (leftNode.NodeType == openType)
            {
                if (rightNode.NodeType == closeType)
                {
                    // For open, one node, close, the children are the open token and the enclosed
                    // node, and the close token survives only in the debug span from open to
                    // close. OpenBracket, X, CloseBracket gives Index(OpenBracket, X), and
                    // OpenBrace, X, HeaderSeparator gives ProcedureHeader(OpenBrace, X).
                    leftNode = new Node(newType, DebugInformation.CombineDebugInformation(leftNode, rightNode), leftNode, currentNode);
                    return true;
                }
                // This is an empty pair with the open token on the left. Both tokens become the
                // children, and rightNode, which lies outside the pair, goes back onto right.
                if (currentNode.NodeType == closeType)
                {
                    leftNode = new Node(newType, DebugInformation.CombineDebugInformation(leftNode, currentNode), leftNode, currentNode);
                    rightStack.Push(rightNode);
                    return true;
                }
                // The contents are not yet one node. Returning false lets the later calls try; if
                // they fail, the scoring step reduces the contents first, because a pair with an
                // open token on its left scores 0 or -1 under StructuralBinding.
                return false;
            }
            // A close token on the left means currentNode and rightNode lie after its group. Both
            // are deferred, rightNode first so that currentNode sits on top. The close token then
            // becomes currentNode next, so its contents can be reduced and matched first.
            if (leftNode.NodeType == closeType)
            {
                rightStack.Push(rightNode);
                rightStack.Push(currentNode);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Binding table for arrays, functions and operators. Both types pass through
        /// ExpressionBindingTypeMap; the outer switch picks the left category and the inner switch
        /// the right. Strengths run from 0 to 7: 7 for Dot, Index and Assignment pairs, 6 after a
        /// DottedExpression, 5 for an array beside an array, 4 for operator pairs, 3 for an array
        /// before a function, 2 for a function before an array, and 1 for a function beside a
        /// function. Unlisted pairs fall through to the checks after the switch.
        /// </summary>
        internal static Binding ExpressionBinding(Node left, Node right)
        {
            // Zilde, Number, GlobalSpace, String and CharacterConstant count as Array, and the
            // primitive kinds join their general category, so one row serves both.
            NodeType leftType = ExpressionBindingTypeMap(left.NodeType);
            NodeType rightType = ExpressionBindingTypeMap(right.NodeType);
            switch (leftType)
            {
                // A missing left neighbour scores -1, below every table entry, so the pair on the
                // right wins whenever it has a real node.
                case NodeType.ParserEndstop: return EndStop;
                case NodeType.Array:
                    switch (rightType)
                    {
                        // Expression, ExpressionList, DyadicOperator and Guard after an array
                        // score 0 with a SyntaxError result, as in most rows, so such a pair can
                        // only merge into a SyntaxError node.
                        case NodeType.Expression: return new Binding(0, NodeType.SyntaxError);
                        case NodeType.ExpressionList: return new Binding(0, NodeType.SyntaxError);
                        case NodeType.DyadicOperator: return new Binding(0, NodeType.SyntaxError);
                        case NodeType.Guard: return new Binding(0, NodeType.SyntaxError);
                        // Two arrays strand into one Array at 5, above the 3 an array gets before
                        // a function. For 1, 2, a function f, 3: 1 and 2 merge first, that Array
                        // takes f as a MonadicFunction, and the result is
                        // Array(MonadicFunction(Array(1, 2), f), 3).
                        case NodeType.Array: return new Binding(5, NodeType.Array);
                        // An array before a function scores 3, above the 2 for that function
                        // before the array on its right. So in 1, f, 2 the left array binds first,
                        // and the result is Array(MonadicFunction(1, f), 2).
                        case NodeType.Function: return new Binding(3, NodeType.MonadicFunction);
                        case NodeType.MonadicFunction: return new Binding(3, NodeType.SyntaxError);
                        case NodeType.Foperator: return new Binding(3, NodeType.MonadicFunction);
                        // An operator takes its array operand at 4. That is above function binding
                        // at 2 and 3 but below stranding at 5, so a stranded operand is complete
                        // before the operator binds.
                        case NodeType.MonadicOperator: return new Binding(4, NodeType.Function);
                        // Array then Dot scores 7, and so does Dot then Array. The tie defers
                        // leftward, so a, Dot, b becomes Array(DottedExpression(a, Dot), b), with
                        // the last step taken through DottedExpression then Array at 6.
                        case NodeType.Dot: return new Binding(7, NodeType.DottedExpression);
                        // Indexing at 7 attaches an Index to the array before it, ahead of
                        // stranding and any function binding.
                        case NodeType.Index: return new Binding(7, NodeType.Array);
                        default: break;
                    }

                    break;
                case NodeType.Function:
                    switch (rightType)
                    {
                        case NodeType.Expression: return new Binding(0, NodeType.SyntaxError);
                        case NodeType.ExpressionList: return new Binding(0, NodeType.SyntaxError);
                        case NodeType.DyadicOperator: return new Binding(0, NodeType.SyntaxError);
                        case NodeType.Guard: return new Binding(0, NodeType.SyntaxError);
                        // A function applied to an array scores 2, so operators, stranding and an
                        // array on the function's left at 3 are all bound first. Only function
                        // beside function, at 1, is weaker.
                        case NodeType.Array: return new Binding(2, NodeType.Array);
                        // Function before Function or MonadicFunction combines into a Function at
                        // 1, the lowest positive strength, so these pairs merge after everything
                        // around them.
                        case NodeType.Function: return new Binding(1, NodeType.Function);
                        case NodeType.MonadicFunction: return new Binding(1, NodeType.Function);
                        // A Foperator after a function scores 4 like a monadic operator, but after
                        // an array it scores 3 like a function, so its left neighbour decides how
                        // it combines.
                        case NodeType.Foperator: return new Binding(4, NodeType.Function);
                        case NodeType.MonadicOperator: return new Binding(4, NodeType.Function);
                        default: break;
                    }

                    break;
                case NodeType.Foperator:
                    switch (rightType)
                    {
                        case NodeType.Expression: return new Binding(0, NodeType.SyntaxError);
                        case NodeType.ExpressionList: return new Binding(0, NodeType.SyntaxError);
                        case NodeType.DyadicOperator: return new Binding(0, NodeType.SyntaxError);
                        case NodeType.Guard: return new Binding(0, NodeType.SyntaxError);
                        // Unlike Function, a Foperator before an array or a MonadicFunction scores
                        // 0, so it can merge with them only into a SyntaxError node.
                        case NodeType.Array: return new Binding(0, NodeType.SyntaxError);
                        case NodeType.Function: return new Binding(1, NodeType.Function);
                        case NodeType.MonadicFunction: return new Binding(0, NodeType.SyntaxError);
                        case NodeType.Foperator: return new Binding(4, NodeType.Function);
                        case NodeType.MonadicOperator: return new Binding(4, NodeType.Function);
                        default: break;
                    }

                    break;
                case NodeType.MonadicFunction:
                    switch (rightType)
                    {
                        case NodeType.Expression: return new Binding(0, NodeType.SyntaxError);
                        case NodeType.ExpressionList: return new Binding(0, NodeType.SyntaxError);
                        case NodeType.DyadicOperator: return new Binding(0, NodeType.SyntaxError);
                        case NodeType.Guard: return new Binding(0, NodeType.SyntaxError);
                        case NodeType.Array: return new Binding(2, NodeType.Array);
                        case NodeType.Function: return new Binding(1, NodeType.Function);
                        case NodeType.MonadicFunction: return new Binding(1, NodeType.Function);
                        case NodeType.Foperator: return new Binding(0, NodeType.SyntaxError);
                        case NodeType.MonadicOperator: return new Binding(4, NodeType.Function);
                        default: break;
                    }

                    break;
                case NodeType.Jot:
                    switch (rightType)
                    {
                        case NodeType.Expression: return new Binding(0, NodeType.SyntaxError);
                        case NodeType.ExpressionList: return new Binding(0, NodeType.SyntaxError);
                        case NodeType.DyadicOperator: return new Binding(0, NodeType.SyntaxError);
                        case NodeType.Guard: return new Binding(0, NodeType.SyntaxError);
                        // Jot takes any array, function or Foperator on its right at 4 and becomes
                        // a MonadicOperator. That node then binds to its left neighbour through
                        // the MonadicOperator entry of that neighbour's row.
                        case NodeType.Array: return new Binding(4, NodeType.MonadicOperator);
                        case NodeType.Function: return new Binding(4, NodeType.MonadicOperator);
                        case NodeType.MonadicFunction: return new Binding(4, NodeType.MonadicOperator);
                        case NodeType.Foperator: return new Binding(4, NodeType.MonadicOperator);
                        case NodeType.MonadicOperator: return new Binding(4, NodeType.Function);
                        default: break;
                    }

                    break;
                case NodeType.Dot:
                    switch (rightType)
                    {
                        case NodeType.Expression: return new Binding(0, NodeType.SyntaxError);
                        case NodeType.ExpressionList: return new Binding(0, NodeType.SyntaxError);
                        case NodeType.DyadicOperator: return new Binding(0, NodeType.SyntaxError);
                        case NodeType.Guard: return new Binding(0, NodeType.SyntaxError);
                        // Dot then Array scores 7, tying with Array then Dot, so the
                        // DottedExpression forms first. The SyntaxError result applies when
                        // nothing on the left scores as high, as for a leading Dot.
                        case NodeType.Array: return new Binding(7, NodeType.SyntaxError);
                        case NodeType.Function: return new Binding(4, NodeType.MonadicOperator);
                        case NodeType.MonadicFunction: return new Binding(0, NodeType.SyntaxError);
                        case NodeType.Foperator: return new Binding(4, NodeType.MonadicOperator);
                        default: break;
                    }

                    break;
                case NodeType.DottedExpression:
                    switch (rightType)
                    {
                        case NodeType.Expression: return new Binding(0, NodeType.SyntaxError);
                        case NodeType.ExpressionList: return new Binding(0, NodeType.SyntaxError);
                        // A DottedExpression takes on the category of its right neighbour at 6, so
                        // later pairs see a dotted function as a Function and a dotted array as an
                        // Array.
                        case NodeType.DyadicOperator: return new Binding(6, NodeType.DyadicOperator);
                        case NodeType.Guard: return new Binding(0, NodeType.SyntaxError);
                        case NodeType.Array: return new Binding(6, NodeType.Array);
                        case NodeType.Function: return new Binding(6, NodeType.Function);
                        case NodeType.Jot: return new Binding(6, NodeType.Jot);
                        case NodeType.MonadicFunction: return new Binding(6, NodeType.MonadicFunction);
                        case NodeType.Foperator: return new Binding(6, NodeType.Foperator);
                        case NodeType.MonadicOperator: return new Binding(6, NodeType.MonadicOperator);
                        default: break;
                    }

                    break;
                case NodeType.DyadicOperator:
                    switch (rightType)
                    {
                        case NodeType.Expression: return new Binding(0, NodeType.SyntaxError);
                        case NodeType.ExpressionList: return new Binding(0, NodeType.SyntaxError);
                        case NodeType.DyadicOperator: return new Binding(0, NodeType.SyntaxError);
                        case NodeType.Guard: return new Binding(0, NodeType.SyntaxError);
                        // A dyadic operator takes its right operand at 4 and becomes a
                        // MonadicOperator, which then takes a left operand at 4 through the left
                        // row's MonadicOperator entry. For f, a DyadicOperator, g: f then the
                        // operator scores 0, so MonadicOperator(operator, g) forms first, and the
                        // result is Function(f, MonadicOperator(operator, g)).
                        case NodeType.Array: return new Binding(4, NodeType.MonadicOperator);
                        case NodeType.Function: return new Binding(4, NodeType.MonadicOperator);
                        case NodeType.Foperator: return new Binding(4, NodeType.MonadicOperator);
                        case NodeType.MonadicFunction: return new Binding(4, NodeType.MonadicOperator);
                        case NodeType.Jot: return new Binding(4, NodeType.MonadicOperator);
                        case NodeType.MonadicOperator: return new Binding(0, NodeType.SyntaxError);
                        default: break;
                    }

                    break;
                case NodeType.Assignment:
                    switch (rightType)
                    {
                        case NodeType.Expression: return new Binding(0, NodeType.SyntaxError);
                        case NodeType.ExpressionList: return new Binding(0, NodeType.SyntaxError);
                        // Assignment binds at 7 to what follows and keeps that neighbour's
                        // category, so an assigned value goes on acting as an Array, Function or
                        // operator. A following Dot is the exception and yields MonadicOperator.
                        case NodeType.DyadicOperator: return new Binding(7, NodeType.DyadicOperator);
                        case NodeType.Guard: return new Binding(0, NodeType.SyntaxError);
                        case NodeType.Array: return new Binding(7, NodeType.Array);
                        case NodeType.Function: return new Binding(7, NodeType.Function);
                        case NodeType.Jot: return new Binding(7, NodeType.Jot);
                        case NodeType.MonadicFunction: return new Binding(7, NodeType.MonadicFunction);
                        case NodeType.Foperator: return new Binding(7, NodeType.Foperator);
                        case NodeType.MonadicOperator: return new Binding(7, NodeType.MonadicOperator);
                        case NodeType.Dot: return new Binding(7, NodeType.MonadicOperator);
                        default: break;
                    }

                    break;
                case NodeType.Index:
                    switch (rightType)
                    {
                        case NodeType.Expression: return new Binding(0, NodeType.SyntaxError);
                        case NodeType.ExpressionList: return new Binding(0, NodeType.SyntaxError);
                        case NodeType.DyadicOperator: return new Binding(0, NodeType.SyntaxError);
                        case NodeType.Guard: return new Binding(0, NodeType.SyntaxError);
                        case NodeType.Array: return new Binding(0, NodeType.SyntaxError);
                        // An Index before a function scores 7 with a SyntaxError result; every
                        // other listed neighbour scores 0.
                        case NodeType.Function: return new Binding(7, NodeType.SyntaxError);
                        case NodeType.Jot: return new Binding(0, NodeType.SyntaxError);
                        case NodeType.MonadicFunction: return new Binding(0, NodeType.SyntaxError);
                        case NodeType.Foperator: return new Binding(0, NodeType.SyntaxError);
                        case NodeType.MonadicOperator: return new Binding(0, NodeType.SyntaxError);
                        default: break;
                    }

                    break;
                // The rows from here through IndexedAssignment score 0 with SyntaxError for every
                // listed neighbour. These categories therefore never take a neighbour on their
                // right except into a SyntaxError node, and otherwise combine only as the right
                // member of a pair.
                case NodeType.ProcedureDefinition:
                    switch (rightType)
                    {
                        case NodeType.Expression: return new Binding(0, NodeType.SyntaxError);
                        case NodeType.ExpressionList: return new Binding(0, NodeType.SyntaxError);
                        case NodeType.DyadicOperator: return new Binding(0, NodeType.SyntaxError);
                        case NodeType.Guard: return new Binding(0, NodeType.SyntaxError);
                        case NodeType.Array: return new Binding(0, NodeType.SyntaxError);
                        case NodeType.Function: return new Binding(0, NodeType.SyntaxError);
                        case NodeType.Jot: return new Binding(0, NodeType.SyntaxError);
                        case NodeType.MonadicFunction: return new Binding(0, NodeType.SyntaxError);
                        case NodeType.Foperator: return new Binding(0, NodeType.SyntaxError);
                        case NodeType.MonadicOperator: return new Binding(0, NodeType.SyntaxError);
                        default: break;
                    }

                    break;
                // A Parenthesis keeps its own row because ExpressionBindingTypeMap passes it
                // through unchanged.
                case NodeType.Parenthesis:
                    switch (rightType)
                    {
                        case NodeType.Expression: return new Binding(0, NodeType.SyntaxError);
                        case NodeType.ExpressionList: return new Binding(0, NodeType.SyntaxError);
                        case NodeType.DyadicOperator: return new Binding(0, NodeType.SyntaxError);
                        case NodeType.Guard: return new Binding(0, NodeType.SyntaxError);
                        case NodeType.Array: return new Binding(0, NodeType.SyntaxError);
                        case NodeType.Function: return new Binding(0, NodeType.SyntaxError);
                        case NodeType.Jot: return new Binding(0, NodeType.SyntaxError);
                        case NodeType.MonadicFunction: return new Binding(0, NodeType.SyntaxError);
                        case NodeType.Foperator: return new Binding(0, NodeType.SyntaxError);
                        case NodeType.MonadicOperator: return new Binding(0, NodeType.SyntaxError);
                        default: break;
                    }

                    break;
                case NodeType.Expression:
                    switch (rightType)
                    {
                        case NodeType.Expression: return new Binding(0, NodeType.SyntaxError);
                        case NodeType.ExpressionList: return new Binding(0, NodeType.SyntaxError);
                        case NodeType.DyadicOperator: return new Binding(0, NodeType.SyntaxError);
                        case NodeType.Guard: return new Binding(0, NodeType.SyntaxError);
                        case NodeType.Array: return new Binding(0, NodeType.SyntaxError);
                        case NodeType.Function: return new Binding(0, NodeType.SyntaxError);
                        case NodeType.Jot: return new Binding(0, NodeType.SyntaxError);
                        case NodeType.MonadicFunction: return new Binding(0, NodeType.SyntaxError);
                        case NodeType.Foperator: return new Binding(0, NodeType.SyntaxError);
                        case NodeType.MonadicOperator: return new Binding(0, NodeType.SyntaxError);
                        default: break;
                    }

                    break;
                case NodeType.Guard:
                    switch (rightType)
                    {
                        case NodeType.Expression: return new Binding(0, NodeType.SyntaxError);
                        case NodeType.ExpressionList: return new Binding(0, NodeType.SyntaxError);
                        case NodeType.DyadicOperator: return new Binding(0, NodeType.SyntaxError);
                        case NodeType.Guard: return new Binding(0, NodeType.SyntaxError);
                        case NodeType.Array: return new Binding(0, NodeType.SyntaxError);
                        case NodeType.Function: return new Binding(0, NodeType.SyntaxError);
                        case NodeType.Jot: return new Binding(0, NodeType.SyntaxError);
                        case NodeType.MonadicFunction: return new Binding(0, NodeType.SyntaxError);
                        case NodeType.Foperator: return new Binding(0, NodeType.SyntaxError);
                        case NodeType.MonadicOperator: return new Binding(0, NodeType.SyntaxError);
                        default: break;
                    }

                    break;
                case NodeType.ExpressionList:
                    switch (rightType)
                    {
                        case NodeType.Expression: return new Binding(0, NodeType.SyntaxError);
                        case NodeType.ExpressionList: return new Binding(0, NodeType.SyntaxError);
                        case NodeType.DyadicOperator: return new Binding(0, NodeType.SyntaxError);
                        case NodeType.Guard: return new Binding(0, NodeType.SyntaxError);
                        case NodeType.Array: return new Binding(0, NodeType.SyntaxError);
                        case NodeType.Function: return new Binding(0, NodeType.SyntaxError);
                        case NodeType.Jot: return new Binding(0, NodeType.SyntaxError);
                        case NodeType.MonadicFunction: return new Binding(0, NodeType.SyntaxError);
                        case NodeType.Foperator: return new Binding(0, NodeType.SyntaxError);
                        case NodeType.MonadicOperator: return new Binding(0, NodeType.SyntaxError);
                        default: break;
                    }

                    break;
                case NodeType.MonadicOperator:
                    switch (rightType)
                    {
                        case NodeType.Expression: return new Binding(0, NodeType.SyntaxError);
                        case NodeType.ExpressionList: return new Binding(0, NodeType.SyntaxError);
                        case NodeType.DyadicOperator: return new Binding(0, NodeType.SyntaxError);
                        case NodeType.Guard: return new Binding(0, NodeType.SyntaxError);
                        case NodeType.Array: return new Binding(0, NodeType.SyntaxError);
                        case NodeType.Function: return new Binding(0, NodeType.SyntaxError);
                        case NodeType.Jot: return new Binding(0, NodeType.SyntaxError);
                        case NodeType.MonadicFunction: return new Binding(0, NodeType.SyntaxError);
                        case NodeType.Foperator: return new Binding(0, NodeType.SyntaxError);
                        case NodeType.MonadicOperator: return new Binding(0, NodeType.SyntaxError);
                        default: break;
                    }

                    break;
                case NodeType.IndexedAssignment:
                    switch (rightType)
                    {
                        case NodeType.Expression: return new Binding(0, NodeType.SyntaxError);
                        case NodeType.ExpressionList: return new Binding(0, NodeType.SyntaxError);
                        case NodeType.DyadicOperator: return new Binding(0, NodeType.SyntaxError);
                        case NodeType.Guard: return new Binding(0, NodeType.SyntaxError);
                        case NodeType.Array: return new Binding(0, NodeType.SyntaxError);
                        case NodeType.Function: return new Binding(0, NodeType.SyntaxError);
                        case NodeType.Jot: return new Binding(0, NodeType.SyntaxError);
                        case NodeType.MonadicFunction: return new Binding(0, NodeType.SyntaxError);
                        case NodeType.Foperator: return new Binding(0, NodeType.SyntaxError);
                        case NodeType.MonadicOperator: return new Binding(0, NodeType.SyntaxError);
                        default: break;
                    }

                    break;
            }
            // No row lists ParserEndstop, so a node with nothing after it reaches this test and
            // scores -1. Left categories without a row, Name among them since the map passes it
            // through, score 0 against any real neighbour.
            if (rightType == NodeType.ParserEndstop)
                return EndStop;
            return new Binding(0, NodeType.SyntaxError);
        }

        private static NodeType ExpressionBindingTypeMap(NodeType nodeType)
        {
            switch (nodeType)
            {
                case NodeType.PrimitiveFunction: return NodeType.Function;
                case NodeType.PrimitiveFoperator: return NodeType.Foperator;
                case NodeType.MonadicPrimitiveOperator: return NodeType.MonadicOperator;
                case NodeType.DyadicPrimitiveOperator: return NodeType.DyadicOperator;
                case NodeType.Zilde:
                case NodeType.Number:
                case NodeType.GlobalSpace:
                case NodeType.String:
                case NodeType.CharacterConstant:
                    return NodeType.Array;
                // Other types, including Name, Parenthesis and the category types themselves, pass
                // through unchanged.
                default: return nodeType;
            }
        }

        /// <summary>
        /// Binding table for the statement level, where StructuralBindingTypeMap has folded
        /// operands, functions and operators into Expression. An arrow or Index after an
        /// expression, and an Index before the arrow, score 8. Expression beside Expression scores
        /// 7, and subscript lists score 5 and 6. A colon pair and an Assignment taking its value
        /// score 4. Scores of 1 to 3 go to building lists and to guards taking more expressions.
        /// </summary>
        internal static Binding StructuralBinding(Node left, Node right)
        {
            NodeType leftType = StructuralBindingTypeMap(left.NodeType);
            NodeType rightType = StructuralBindingTypeMap(right.NodeType);
            switch (leftType)
            {
                case NodeType.ParserEndstop: return EndStop;
                case NodeType.Expression:
                    switch (rightType)
                    {
                        // An expression before the arrow scores 8, above the arrow's 5 with the
                        // value after it, so the target binds to the arrow before the value does.
                        case NodeType.AssignmentArrow: return new Binding(8, NodeType.Assignment);
                        // A separator joins what precedes it at only 1, while separator then
                        // Expression scores 2, so each separator first takes the statement after
                        // it.
                        case NodeType.ExpressionSeparator: return new Binding(1, NodeType.ExpressionList);
                        // At 7 this ranks below the 8 of an Index, so in b, a, Index the a takes
                        // its Index first, and b then joins Expression(a, Index).
                        case NodeType.Expression: return new Binding(7, NodeType.Expression);
                        case NodeType.ExpressionList: return new Binding(3, NodeType.ExpressionList);
                        // A colon binds the expression before it at 4 into a Guard, and colon then
                        // Expression ties at 4. The tie sends the left pair first, and the Guard
                        // row adds what follows at 3, so c, Colon, r becomes Guard(Guard(c,
                        // Colon), r).
                        case NodeType.Colon: return new Binding(4, NodeType.Guard);
                        // Every entry that yields SubscriptList needs one already on a side of the
                        // pair. This table therefore only extends a SubscriptList present among
                        // the tokens, absorbing neighbours at 5 or 6.
                        case NodeType.SubscriptList: return new Binding(6, NodeType.SubscriptList);
                        // An Index after an expression scores 8, equal to the arrow entries and
                        // above all others.
                        case NodeType.Index: return new Binding(8, NodeType.Expression);
                        case NodeType.IndexedAssignment: return new Binding(8, NodeType.Assignment);
                        default: break;
                    }

                    break;
                case NodeType.AssignmentArrow:
                    switch (rightType)
                    {
                        case NodeType.AssignmentArrow: return new Binding(0, NodeType.SyntaxError);
                        case NodeType.ExpressionSeparator: return new Binding(0, NodeType.SyntaxError);
                        // The arrow with a value after it scores 5 but yields SyntaxError. It
                        // merges only when nothing on its left outranks it, so a bare
                        // AssignmentArrow, 1 becomes SyntaxError(AssignmentArrow, 1).
                        case NodeType.Expression: return new Binding(5, NodeType.SyntaxError);
                        case NodeType.ExpressionList: return new Binding(0, NodeType.SyntaxError);
                        case NodeType.Colon: return new Binding(0, NodeType.SyntaxError);
                        default: break;
                    }

                    break;
                case NodeType.Colon:
                    switch (rightType)
                    {
                        case NodeType.AssignmentArrow: return new Binding(0, NodeType.SyntaxError);
                        case NodeType.ExpressionSeparator: return new Binding(0, NodeType.SyntaxError);
                        // Colon then Expression scores 4 with a SyntaxError result, tying with
                        // Expression then Colon. A colon with no expression before it merges this
                        // way.
                        case NodeType.Expression: return new Binding(4, NodeType.SyntaxError);
                        case NodeType.ExpressionList: return new Binding(0, NodeType.SyntaxError);
                        case NodeType.Colon: return new Binding(0, NodeType.SyntaxError);
                        default: break;
                    }

                    break;
                case NodeType.ExpressionSeparator:
                    switch (rightType)
                    {
                        case NodeType.AssignmentArrow: return new Binding(0, NodeType.SyntaxError);
                        // Consecutive separators join into an ExpressionList at 1.
                        case NodeType.ExpressionSeparator: return new Binding(1, NodeType.ExpressionList);
                        case NodeType.Expression: return new Binding(2, NodeType.ExpressionList);
                        case NodeType.ExpressionList: return new Binding(3, NodeType.ExpressionList);
                        case NodeType.Colon: return new Binding(0, NodeType.SyntaxError);
                        // A separator before a SubscriptList is absorbed into it at 5.
                        case NodeType.SubscriptList: return new Binding(5, NodeType.SubscriptList);
                        case NodeType.Guard: return new Binding(2, NodeType.ExpressionList);
                        default: break;
                    }

                    break;
                case NodeType.ExpressionList:
                    switch (rightType)
                    {
                        case NodeType.AssignmentArrow: return new Binding(0, NodeType.SyntaxError);
                        // Once an ExpressionList exists, it absorbs separators, expressions,
                        // guards and other lists on either side at 3.
                        case NodeType.ExpressionSeparator: return new Binding(3, NodeType.ExpressionList);
                        case NodeType.Expression: return new Binding(3, NodeType.ExpressionList);
                        case NodeType.ExpressionList: return new Binding(3, NodeType.ExpressionList);
                        case NodeType.Colon: return new Binding(0, NodeType.SyntaxError);
                        case NodeType.SubscriptList: return new Binding(6, NodeType.SubscriptList);
                        case NodeType.Guard: return new Binding(3, NodeType.ExpressionList);
                        default: break;
                    }

                    break;
                case NodeType.SubscriptList:
                    switch (rightType)
                    {
                        case NodeType.AssignmentArrow: return new Binding(0, NodeType.SyntaxError);
                        case NodeType.ExpressionSeparator: return new Binding(5, NodeType.SubscriptList);
                        case NodeType.Expression: return new Binding(6, NodeType.SubscriptList);
                        case NodeType.ExpressionList: return new Binding(6, NodeType.SubscriptList);
                        case NodeType.Colon: return new Binding(0, NodeType.SyntaxError);
                        case NodeType.SubscriptList: return new Binding(6, NodeType.SubscriptList);
                        case NodeType.Guard: return new Binding(0, NodeType.SyntaxError);
                        default: break;
                    }

                    break;
                // A Guard keeps taking expressions at 3 and stays a Guard; a separator after it
                // scores 1 and makes an ExpressionList.
                case NodeType.Guard:
                    switch (rightType)
                    {
                        case NodeType.AssignmentArrow: return new Binding(0, NodeType.SyntaxError);
                        case NodeType.ExpressionSeparator: return new Binding(1, NodeType.ExpressionList);
                        case NodeType.Expression: return new Binding(3, NodeType.Guard);
                        case NodeType.ExpressionList: return new Binding(3, NodeType.ExpressionList);
                        case NodeType.Colon: return new Binding(0, NodeType.SyntaxError);
                        case NodeType.SubscriptList: return new Binding(0, NodeType.SyntaxError);
                        case NodeType.Guard: return new Binding(0, NodeType.SyntaxError);
                        default: break;
                    }

                    break;
                case NodeType.Assignment:
                    switch (rightType)
                    {
                        case NodeType.AssignmentArrow: return new Binding(0, NodeType.SyntaxError);
                        case NodeType.ExpressionSeparator: return new Binding(0, NodeType.SyntaxError);
                        // An Assignment takes its value at 4, below Expression beside Expression
                        // at 7. So for x, AssignmentArrow, a, b the a and b group first, and the
                        // result is Expression(Assignment(x, arrow), Expression(a, b)).
                        case NodeType.Expression: return new Binding(4, NodeType.Expression);
                        case NodeType.ExpressionList: return new Binding(0, NodeType.SyntaxError);
                        case NodeType.Colon: return new Binding(0, NodeType.SyntaxError);
                        case NodeType.SubscriptList: return new Binding(0, NodeType.SyntaxError);
                        case NodeType.Guard: return new Binding(0, NodeType.SyntaxError);
                        default: break;
                    }

                    break;
                case NodeType.Index:
                    switch (rightType)
                    {
                        // Index before the arrow scores 8 for IndexedAssignment, tying with
                        // Expression then Index at 8. Because ties defer leftward, x, Index,
                        // AssignmentArrow, v forms Expression(x, Index) first and then an ordinary
                        // Assignment. This entry applies when nothing before the Index binds it,
                        // as in Index, AssignmentArrow, v.
                        case NodeType.AssignmentArrow: return new Binding(8, NodeType.IndexedAssignment);
                        case NodeType.ExpressionSeparator: return new Binding(0, NodeType.SyntaxError);
                        // An Index followed by an expression scores 7 with a SyntaxError result.
                        case NodeType.Expression: return new Binding(7, NodeType.SyntaxError);
                        case NodeType.ExpressionList: return new Binding(0, NodeType.SyntaxError);
                        case NodeType.Colon: return new Binding(0, NodeType.SyntaxError);
                        case NodeType.SubscriptList: return new Binding(0, NodeType.SyntaxError);
                        case NodeType.Guard: return new Binding(0, NodeType.SyntaxError);
                        default: break;
                    }

                    break;
                default: break;
            }
            // No row lists ParserEndstop, so a node at the end scores -1 here. Left types without
            // a row, such as the bracket tokens, HeaderSeparator, ProcedureHeader and
            // IndexedAssignment, score 0.
            if (rightType == NodeType.ParserEndstop)
                return EndStop;
            return new Binding(0, NodeType.SyntaxError);
        }

        /// <summary>
        /// Structural tokens keep their type. Everything else, including names, numbers, functions,
        /// operators, Dot, Parenthesis and ProcedureDefinition, folds into Expression, so this pass
        /// groups statements without looking inside them.
        /// </summary>
        private static NodeType StructuralBindingTypeMap(NodeType nodeType)
        {
            switch (nodeType)
            {
                case NodeType.SyntaxError: return NodeType.SyntaxError;
                case NodeType.AssignmentArrow: return NodeType.AssignmentArrow;
                case NodeType.Colon: return NodeType.Colon;
                case NodeType.Dot: return NodeType.Expression;
                case NodeType.ExpressionSeparator: return NodeType.ExpressionSeparator;
                case NodeType.ParserEndstop: return NodeType.ParserEndstop;
                case NodeType.ProcedureDefinition: return NodeType.Expression;
                case NodeType.Parenthesis: return NodeType.Expression;
                case NodeType.OpenParenthesis:
                case NodeType.CloseParenthesis:
                case NodeType.OpenBrace:
                case NodeType.CloseBrace:
                case NodeType.OpenBracket:
                case NodeType.CloseBracket:
                case NodeType.Index:
                case NodeType.HeaderSeparator:
                case NodeType.SubscriptList:
                    return nodeType;
                case NodeType.Expression: return NodeType.Expression;
                case NodeType.Guard: return NodeType.Guard;
                case NodeType.ExpressionList: return NodeType.ExpressionList;
                case NodeType.IndexedAssignment: return NodeType.IndexedAssignment;
                case NodeType.Assignment: return NodeType.Assignment;
                case NodeType.GlobalSpace: return NodeType.Expression;
                case NodeType.String: return NodeType.Expression;
                case NodeType.CharacterConstant: return NodeType.Expression;
                case NodeType.Escape: return NodeType.Expression;
                case NodeType.DottedExpression: return NodeType.Expression;
                case NodeType.Nilad: return NodeType.Expression;
                case NodeType.PrimitiveFoperator: return NodeType.Expression;
                case NodeType.ProcedureHeader: return NodeType.ProcedureHeader;
                default: return NodeType.Expression;
            }
        }

        /// <summary>
        /// Binding table for procedure and operator headers. Every positive entry scores 1 and ties
        /// defer leftward, so a header grows from its left end, each result taking the next node
        /// through its own row. With matchBrackets false, OpenBrace, Name, CloseBrace, Name first
        /// gives MonadicOperatorHeader, then OperatorHeader with the CloseBrace, then
        /// OperatorReturningMonadicFunction with the last Name.
        /// </summary>
        internal static Binding ProcedureHeaderBinding(Node left, Node right)
        {
            // A Parenthesis counts as a Name on either side, so a parenthesised group fits any
            // slot a Name does.
            NodeType leftType = left.NodeType == NodeType.Parenthesis ? NodeType.Name : left.NodeType;
            NodeType rightType = right.NodeType == NodeType.Parenthesis ? NodeType.Name : right.NodeType;
            switch (leftType)
            {
                case NodeType.ParserEndstop: return EndStop;
                case NodeType.OpenBrace:
                    switch (rightType)
                    {
                        case NodeType.LeftArgument: return new Binding(0, NodeType.SyntaxError);
                        case NodeType.RightArgument: return new Binding(0, NodeType.SyntaxError);
                        // An opening brace followed by a Name or LeftOperand starts a
                        // MonadicOperatorHeader.
                        case NodeType.Name: return new Binding(1, NodeType.MonadicOperatorHeader);
                        case NodeType.ProcedureHeader: return new Binding(0, NodeType.SyntaxError);
                        case NodeType.DyadicProcedureHeader: return new Binding(0, NodeType.SyntaxError);
                        case NodeType.MonadicProcedureHeader: return new Binding(0, NodeType.SyntaxError);
                        case NodeType.OperatorReturningMonadicFunction: return new Binding(0, NodeType.SyntaxError);
                        case NodeType.OperatorReturningDyadicFunction: return new Binding(0, NodeType.SyntaxError);
                        case NodeType.MonadicOperatorHeader: return new Binding(0, NodeType.SyntaxError);
                        case NodeType.DyadicOperatorHeader: return new Binding(0, NodeType.SyntaxError);
                        case NodeType.OperatorHeader: return new Binding(0, NodeType.SyntaxError);
                        case NodeType.LeftOperand: return new Binding(1, NodeType.MonadicOperatorHeader);
                        case NodeType.RightOperand: return new Binding(0, NodeType.SyntaxError);
                        default: break;
                    }

                    break;
                case NodeType.LeftArgument:
                    switch (rightType)
                    {
                        case NodeType.LeftArgument: return new Binding(0, NodeType.SyntaxError);
                        // A LeftArgument followed by a RightArgument or Name gives a
                        // DyadicProcedureHeader, and followed by an
                        // OperatorReturningMonadicFunction it gives
                        // OperatorReturningDyadicFunction. The Name row below matches this row
                        // entry for entry.
                        case NodeType.RightArgument: return new Binding(1, NodeType.DyadicProcedureHeader);
                        case NodeType.Name: return new Binding(1, NodeType.DyadicProcedureHeader);
                        case NodeType.ProcedureHeader: return new Binding(0, NodeType.SyntaxError);
                        case NodeType.DyadicProcedureHeader: return new Binding(0, NodeType.SyntaxError);
                        case NodeType.MonadicProcedureHeader: return new Binding(0, NodeType.SyntaxError);
                        case NodeType.OperatorReturningMonadicFunction: return new Binding(1, NodeType.OperatorReturningDyadicFunction);
                        case NodeType.OperatorReturningDyadicFunction: return new Binding(0, NodeType.SyntaxError);
                        case NodeType.MonadicOperatorHeader: return new Binding(0, NodeType.SyntaxError);
                        case NodeType.DyadicOperatorHeader: return new Binding(0, NodeType.SyntaxError);
                        case NodeType.OperatorHeader: return new Binding(0, NodeType.SyntaxError);
                        case NodeType.LeftOperand: return new Binding(0, NodeType.SyntaxError);
                        case NodeType.RightOperand: return new Binding(0, NodeType.SyntaxError);
                        default: break;
                    }

                    break;
                case NodeType.Name:
                    switch (rightType)
                    {
                        case NodeType.LeftArgument: return new Binding(0, NodeType.SyntaxError);
                        case NodeType.RightArgument: return new Binding(1, NodeType.DyadicProcedureHeader);
                        case NodeType.Name: return new Binding(1, NodeType.DyadicProcedureHeader);
                        case NodeType.ProcedureHeader: return new Binding(0, NodeType.SyntaxError);
                        case NodeType.DyadicProcedureHeader: return new Binding(0, NodeType.SyntaxError);
                        case NodeType.MonadicProcedureHeader: return new Binding(0, NodeType.SyntaxError);
                        case NodeType.OperatorReturningMonadicFunction: return new Binding(1, NodeType.OperatorReturningDyadicFunction);
                        case NodeType.OperatorReturningDyadicFunction: return new Binding(0, NodeType.SyntaxError);
                        case NodeType.MonadicOperatorHeader: return new Binding(0, NodeType.SyntaxError);
                        case NodeType.DyadicOperatorHeader: return new Binding(0, NodeType.SyntaxError);
                        case NodeType.OperatorHeader: return new Binding(0, NodeType.SyntaxError);
                        case NodeType.LeftOperand: return new Binding(0, NodeType.SyntaxError);
                        case NodeType.RightOperand: return new Binding(0, NodeType.SyntaxError);
                        default: break;
                    }

                    break;
                // This row and the MonadicProcedureHeader, OperatorReturningMonadicFunction,
                // OperatorReturningDyadicFunction, LeftOperand and RightOperand rows score 0 for
                // every listed neighbour. Those kinds therefore take nothing on their right except
                // into a SyntaxError node.
                case NodeType.DyadicProcedureHeader:
                    switch (rightType)
                    {
                        case NodeType.LeftArgument: return new Binding(0, NodeType.SyntaxError);
                        case NodeType.RightArgument: return new Binding(0, NodeType.SyntaxError);
                        case NodeType.Name: return new Binding(0, NodeType.SyntaxError);
                        case NodeType.ProcedureHeader: return new Binding(0, NodeType.SyntaxError);
                        case NodeType.DyadicProcedureHeader: return new Binding(0, NodeType.SyntaxError);
                        case NodeType.MonadicProcedureHeader: return new Binding(0, NodeType.SyntaxError);
                        case NodeType.OperatorReturningMonadicFunction: return new Binding(0, NodeType.SyntaxError);
                        case NodeType.OperatorReturningDyadicFunction: return new Binding(0, NodeType.SyntaxError);
                        case NodeType.MonadicOperatorHeader: return new Binding(0, NodeType.SyntaxError);
                        case NodeType.DyadicOperatorHeader: return new Binding(0, NodeType.SyntaxError);
                        case NodeType.OperatorHeader: return new Binding(0, NodeType.SyntaxError);
                        case NodeType.LeftOperand: return new Binding(0, NodeType.SyntaxError);
                        case NodeType.RightOperand: return new Binding(0, NodeType.SyntaxError);
                        default: break;
                    }

                    break;
                case NodeType.MonadicProcedureHeader:
                    switch (rightType)
                    {
                        case NodeType.LeftArgument: return new Binding(0, NodeType.SyntaxError);
                        case NodeType.RightArgument: return new Binding(0, NodeType.SyntaxError);
                        case NodeType.Name: return new Binding(0, NodeType.SyntaxError);
                        case NodeType.ProcedureHeader: return new Binding(0, NodeType.SyntaxError);
                        case NodeType.DyadicProcedureHeader: return new Binding(0, NodeType.SyntaxError);
                        case NodeType.MonadicProcedureHeader: return new Binding(0, NodeType.SyntaxError);
                        case NodeType.OperatorReturningMonadicFunction: return new Binding(0, NodeType.SyntaxError);
                        case NodeType.OperatorReturningDyadicFunction: return new Binding(0, NodeType.SyntaxError);
                        case NodeType.MonadicOperatorHeader: return new Binding(0, NodeType.SyntaxError);
                        case NodeType.DyadicOperatorHeader: return new Binding(0, NodeType.SyntaxError);
                        case NodeType.OperatorHeader: return new Binding(0, NodeType.SyntaxError);
                        case NodeType.LeftOperand: return new Binding(0, NodeType.SyntaxError);
                        case NodeType.RightOperand: return new Binding(0, NodeType.SyntaxError);
                        default: break;
                    }

                    break;
                case NodeType.OperatorReturningMonadicFunction:
                    switch (rightType)
                    {
                        case NodeType.LeftArgument: return new Binding(0, NodeType.SyntaxError);
                        case NodeType.RightArgument: return new Binding(0, NodeType.SyntaxError);
                        case NodeType.Name: return new Binding(0, NodeType.SyntaxError);
                        case NodeType.ProcedureHeader: return new Binding(0, NodeType.SyntaxError);
                        case NodeType.DyadicProcedureHeader: return new Binding(0, NodeType.SyntaxError);
                        case NodeType.MonadicProcedureHeader: return new Binding(0, NodeType.SyntaxError);
                        case NodeType.OperatorReturningMonadicFunction: return new Binding(0, NodeType.SyntaxError);
                        case NodeType.OperatorReturningDyadicFunction: return new Binding(0, NodeType.SyntaxError);
                        case NodeType.MonadicOperatorHeader: return new Binding(0, NodeType.SyntaxError);
                        case NodeType.DyadicOperatorHeader: return new Binding(0, NodeType.SyntaxError);
                        case NodeType.OperatorHeader: return new Binding(0, NodeType.SyntaxError);
                        case NodeType.LeftOperand: return new Binding(0, NodeType.SyntaxError);
                        case NodeType.RightOperand: return new Binding(0, NodeType.SyntaxError);
                        default: break;
                    }

                    break;
                case NodeType.OperatorReturningDyadicFunction:
                    switch (rightType)
                    {
                        case NodeType.LeftArgument: return new Binding(0, NodeType.SyntaxError);
                        case NodeType.RightArgument: return new Binding(0, NodeType.SyntaxError);
                        case NodeType.Name: return new Binding(0, NodeType.SyntaxError);
                        case NodeType.ProcedureHeader: return new Binding(0, NodeType.SyntaxError);
                        case NodeType.DyadicProcedureHeader: return new Binding(0, NodeType.SyntaxError);
                        case NodeType.MonadicProcedureHeader: return new Binding(0, NodeType.SyntaxError);
                        case NodeType.OperatorReturningMonadicFunction: return new Binding(0, NodeType.SyntaxError);
                        case NodeType.OperatorReturningDyadicFunction: return new Binding(0, NodeType.SyntaxError);
                        case NodeType.MonadicOperatorHeader: return new Binding(0, NodeType.SyntaxError);
                        case NodeType.DyadicOperatorHeader: return new Binding(0, NodeType.SyntaxError);
                        case NodeType.OperatorHeader: return new Binding(0, NodeType.SyntaxError);
                        case NodeType.LeftOperand: return new Binding(0, NodeType.SyntaxError);
                        case NodeType.RightOperand: return new Binding(0, NodeType.SyntaxError);
                        default: break;
                    }

                    break;
                case NodeType.MonadicOperatorHeader:
                    switch (rightType)
                    {
                        case NodeType.LeftArgument: return new Binding(0, NodeType.SyntaxError);
                        case NodeType.RightArgument: return new Binding(0, NodeType.SyntaxError);
                        // A MonadicOperatorHeader takes a Name or RightOperand to become a
                        // DyadicOperatorHeader, or a CloseBrace to become an OperatorHeader.
                        case NodeType.Name: return new Binding(1, NodeType.DyadicOperatorHeader);
                        case NodeType.ProcedureHeader: return new Binding(0, NodeType.SyntaxError);
                        case NodeType.DyadicProcedureHeader: return new Binding(0, NodeType.SyntaxError);
                        case NodeType.MonadicProcedureHeader: return new Binding(0, NodeType.SyntaxError);
                        case NodeType.OperatorReturningMonadicFunction: return new Binding(0, NodeType.SyntaxError);
                        case NodeType.OperatorReturningDyadicFunction: return new Binding(0, NodeType.SyntaxError);
                        case NodeType.MonadicOperatorHeader: return new Binding(0, NodeType.SyntaxError);
                        case NodeType.DyadicOperatorHeader: return new Binding(0, NodeType.SyntaxError);
                        case NodeType.OperatorHeader: return new Binding(0, NodeType.SyntaxError);
                        case NodeType.LeftOperand: return new Binding(0, NodeType.SyntaxError);
                        case NodeType.RightOperand: return new Binding(1, NodeType.DyadicOperatorHeader);
                        case NodeType.CloseBrace: return new Binding(1, NodeType.OperatorHeader);
                        default: break;
                    }

                    break;
                case NodeType.DyadicOperatorHeader:
                    switch (rightType)
                    {
                        case NodeType.LeftArgument: return new Binding(0, NodeType.SyntaxError);
                        case NodeType.RightArgument: return new Binding(0, NodeType.SyntaxError);
                        case NodeType.Name: return new Binding(0, NodeType.SyntaxError);
                        case NodeType.ProcedureHeader: return new Binding(0, NodeType.SyntaxError);
                        case NodeType.DyadicProcedureHeader: return new Binding(0, NodeType.SyntaxError);
                        case NodeType.MonadicProcedureHeader: return new Binding(0, NodeType.SyntaxError);
                        case NodeType.OperatorReturningMonadicFunction: return new Binding(0, NodeType.SyntaxError);
                        case NodeType.OperatorReturningDyadicFunction: return new Binding(0, NodeType.SyntaxError);
                        case NodeType.MonadicOperatorHeader: return new Binding(0, NodeType.SyntaxError);
                        case NodeType.DyadicOperatorHeader: return new Binding(0, NodeType.SyntaxError);
                        case NodeType.OperatorHeader: return new Binding(0, NodeType.SyntaxError);
                        case NodeType.LeftOperand: return new Binding(0, NodeType.SyntaxError);
                        case NodeType.RightOperand: return new Binding(0, NodeType.SyntaxError);
                        // DyadicOperatorHeader accepts only the CloseBrace, giving an
                        // OperatorHeader as the monadic form does.
                        case NodeType.CloseBrace: return new Binding(1, NodeType.OperatorHeader);
                        default: break;
                    }

                    break;
                case NodeType.OperatorHeader:
                    switch (rightType)
                    {
                        case NodeType.LeftArgument: return new Binding(0, NodeType.SyntaxError);
                        // An OperatorHeader followed by a RightArgument or Name gives
                        // OperatorReturningMonadicFunction. The LeftArgument and Name rows turn
                        // that into OperatorReturningDyadicFunction when it follows them.
                        case NodeType.RightArgument: return new Binding(1, NodeType.OperatorReturningMonadicFunction);
                        case NodeType.Name: return new Binding(1, NodeType.OperatorReturningMonadicFunction);
                        case NodeType.ProcedureHeader: return new Binding(0, NodeType.SyntaxError);
                        case NodeType.DyadicProcedureHeader: return new Binding(0, NodeType.SyntaxError);
                        case NodeType.MonadicProcedureHeader: return new Binding(0, NodeType.SyntaxError);
                        case NodeType.OperatorReturningMonadicFunction: return new Binding(0, NodeType.SyntaxError);
                        case NodeType.OperatorReturningDyadicFunction: return new Binding(0, NodeType.SyntaxError);
                        case NodeType.MonadicOperatorHeader: return new Binding(0, NodeType.SyntaxError);
                        case NodeType.DyadicOperatorHeader: return new Binding(0, NodeType.SyntaxError);
                        case NodeType.OperatorHeader: return new Binding(0, NodeType.SyntaxError);
                        case NodeType.LeftOperand: return new Binding(0, NodeType.SyntaxError);
                        case NodeType.RightOperand: return new Binding(0, NodeType.SyntaxError);
                        default: break;
                    }

                    break;
                case NodeType.LeftOperand:
                    switch (rightType)
                    {
                        case NodeType.LeftArgument: return new Binding(0, NodeType.SyntaxError);
                        case NodeType.RightArgument: return new Binding(0, NodeType.SyntaxError);
                        case NodeType.Name: return new Binding(0, NodeType.SyntaxError);
                        case NodeType.ProcedureHeader: return new Binding(0, NodeType.SyntaxError);
                        case NodeType.DyadicProcedureHeader: return new Binding(0, NodeType.SyntaxError);
                        case NodeType.MonadicProcedureHeader: return new Binding(0, NodeType.SyntaxError);
                        case NodeType.OperatorReturningMonadicFunction: return new Binding(0, NodeType.SyntaxError);
                        case NodeType.OperatorReturningDyadicFunction: return new Binding(0, NodeType.SyntaxError);
                        case NodeType.MonadicOperatorHeader: return new Binding(0, NodeType.SyntaxError);
                        case NodeType.DyadicOperatorHeader: return new Binding(0, NodeType.SyntaxError);
                        case NodeType.OperatorHeader: return new Binding(0, NodeType.SyntaxError);
                        case NodeType.LeftOperand: return new Binding(0, NodeType.SyntaxError);
                        case NodeType.RightOperand: return new Binding(0, NodeType.SyntaxError);
                        default: break;
                    }

                    break;
                case NodeType.RightOperand:
                    switch (rightType)
                    {
                        case NodeType.LeftArgument: return new Binding(0, NodeType.SyntaxError);
                        case NodeType.RightArgument: return new Binding(0, NodeType.SyntaxError);
                        case NodeType.Name: return new Binding(0, NodeType.SyntaxError);
                        case NodeType.ProcedureHeader: return new Binding(0, NodeType.SyntaxError);
                        case NodeType.DyadicProcedureHeader: return new Binding(0, NodeType.SyntaxError);
                        case NodeType.MonadicProcedureHeader: return new Binding(0, NodeType.SyntaxError);
                        case NodeType.OperatorReturningMonadicFunction: return new Binding(0, NodeType.SyntaxError);
                        case NodeType.OperatorReturningDyadicFunction: return new Binding(0, NodeType.SyntaxError);
                        case NodeType.MonadicOperatorHeader: return new Binding(0, NodeType.SyntaxError);
                        case NodeType.DyadicOperatorHeader: return new Binding(0, NodeType.SyntaxError);
                        case NodeType.OperatorHeader: return new Binding(0, NodeType.SyntaxError);
                        case NodeType.LeftOperand: return new Binding(0, NodeType.SyntaxError);
                        case NodeType.RightOperand: return new Binding(0, NodeType.SyntaxError);
                        default: break;
                    }

                    break;
            }
            // No row lists ParserEndstop, so a node at the end scores -1; a left type with no row,
            // such as CloseBrace, scores 0.
            if (rightType == NodeType.ParserEndstop)
                return EndStop;
            return new Binding(0, NodeType.SyntaxError);
        }

        /// <summary>
        /// Strength -1 sits below every table entry, which start at 0, so a pair with a missing
        /// neighbour loses to any pair of two real nodes.
        /// </summary>
        private static Binding EndStop = new Binding(-1, NodeType.ParserEndstop);
    }
}
