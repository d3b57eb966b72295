/*
 * Turns a parsed user-defined APL procedure into a callable object and runs it. The constructor
 * reads the optional header and sets ProcedureType. It rewrites each header name into an
 * assignment from ⍺, ⍵, ⍺⍺ or ⍵⍵ and places those assignments ahead of the body. ToAplProcedure
 * wraps the matching Call method in a cached wrapper. Each call binds operands and arguments in a
 * child context, and RunProcedure evaluates the body, looping rather than nesting when a tail call
 * is flagged.
 */
using System;
using Telsalin.AplSharp.Interpreter.Parser;
using Microsoft.CSharp.RuntimeBinder;

namespace Telsalin.AplSharp.Interpreter.Runtime
{
    internal class UserProcedure
    {
        /// <summary>
        /// Source text of the whole definition node, passed to every wrapper that ToAplProcedure
        /// builds.
        /// </summary>
        private string Listing;
        /// <summary>
        /// Node evaluated on each call; after construction it may be an ExpressionList that starts
        /// with the header's initialisation assignments.
        /// </summary>
        private Node Body;
        private AplContext Context;
        /// <summary>
        /// Chain of "name ← glyph" assignments built from the header; it stays null when there is
        /// no header or the header only uses the default glyphs.
        /// </summary>
        private Node InitArguments;

        internal static string LeftArgumentName = "⍺";
        internal static string RightArgumentName = "⍵";
        internal static string ThisFunctionName = "∇";

        /// <summary>
        /// Doubled glyphs name the operands and the operator itself, keeping them distinct from the
        /// single-glyph argument names.
        /// </summary>
        internal static string LeftOperandName = new string('⍺', 2);
        internal static string RightOperandName = new string('⍵', 2);
        internal static string ThisOperatorName = new string('∇', 2);

        /// <summary>
        /// Cached wrapper, built once by ToAplProcedure.
        /// </summary>
        private object AplProcedure;

        public UserProcedure(Node body, AplContext context)
        {
            Listing = body.DebugInfo.Text;

            // Default when there is no header: a dyadic function, which CallMonadic and CallNilad
            // also drive by passing default arguments.
            ProcedureType = ProcedureType.DyadicFunction;

            Body = body;
            if (Body.NodeType == NodeType.ProcedureDefinition)
            {
                Body = body.Right;

                if (body.Left.NodeType == NodeType.ProcedureHeader)
                {
                    // The header content sits in the header node's right child.
                    ParseProcedureHeader(body.Left.Right);

                    if (InitArguments != null)
                    {
                        // Example: a header naming the right argument x gives Body = (x←⍵) ⋄
                        // original body, so the names are bound before any body expression runs.
                        Body = new Node(NodeType.ExpressionList, InitArguments, new Node(NodeType.ExpressionList, new Node(NodeType.ExpressionSeparator), Body));
                    }
                }
            }

            Context = context;
        }

        public ProcedureType ProcedureType { get; private set; }

        private void ParseProcedureHeader(Node header)
        {
            switch (header.NodeType)
            {
                case NodeType.HeaderSeparator:
                    ProcedureType = ProcedureType.DyadicFunction;
                    break;

                // A bare name or parenthesised form is taken as the right argument of a function,
                // e.g. header x yields x←⍵.
                case NodeType.RightArgument:
                case NodeType.Name:
                case NodeType.Parenthesis:
                    ProcedureType = ProcedureType.DyadicFunction;
                    SetupRightArgument(header);
                    break;

                // A dot marks a niladic procedure; no initialisation is built.
                case NodeType.Dot:
                    ProcedureType = ProcedureType.Nilad;
                    break;

                case NodeType.ProcedureDefinition:
                case NodeType.Expression:
                    // Compound headers are parsed again with the header binding, and the resulting
                    // node type chooses the setup in SetupParsedHeader.
                    header = AplParser.Parse(new HeaderTreeWalker(header), AplParser.ProcedureHeaderBinding, false);
                    SetupParsedHeader(header);
                    break;

                default:
                    throw new SyntaxErrorException();
            }
        }

        private void SetupParsedHeader(Node header)
        {
            switch (header.NodeType)
            {
                case NodeType.DyadicProcedureHeader:
                    ProcedureType = ProcedureType.DyadicFunction;
                    SetupRightArgument(header.Right);
                    SetupLeftArgument(header.Left);
                    break;

                // Only the operands are named here; the arguments stay reachable as ⍺ and ⍵.
                case NodeType.OperatorHeader:
                    SetupOperandInitialisation(header);
                    break;

                // ProcedureType is set inside SetupOperandInitialisation, not here.
                case NodeType.OperatorReturningMonadicFunction:
                    SetupRightArgument(header.Right);
                    SetupOperandInitialisation(header.Left);
                    break;

                // The right child holds both the operand header (Right.Left) and the right
                // argument name (Right.Right).
                case NodeType.OperatorReturningDyadicFunction:
                    SetupLeftArgument(header.Left);
                    SetupRightArgument(header.Right.Right);
                    SetupOperandInitialisation(header.Right.Left);
                    break;

                default:
                    throw new SyntaxErrorException();
            }
        }

        private void SetupLeftArgument(Node leftArgument)
        {
            // A header that already uses ⍺ needs no assignment.
            if (leftArgument.NodeType != NodeType.LeftArgument)
            {
                AddToArgumentInitialisation(MakeTreeToInitArguments(leftArgument, new Node(NodeType.LeftArgument, new DebugInformation(LeftArgumentName, 0, 1))));
            }
        }

        private void SetupRightArgument(Node rightArgument)
        {
            if (rightArgument.NodeType != NodeType.RightArgument)
            {
                AddToArgumentInitialisation(MakeTreeToInitArguments(rightArgument, new Node(NodeType.RightArgument, new DebugInformation(RightArgumentName, 0, 1))));
            }
        }

        private void SetupLeftOperand(Node leftOperand)
        {
            if (leftOperand.NodeType != NodeType.LeftOperand)
            {
                AddToArgumentInitialisation(MakeTreeToInitArguments(leftOperand, new Node(NodeType.LeftOperand, new DebugInformation(LeftOperandName, 0, 2))));
            }
        }

        private void SetupRightOperand(Node rightOperand)
        {
            if (rightOperand.NodeType != NodeType.RightOperand)
            {
                AddToArgumentInitialisation(MakeTreeToInitArguments(rightOperand, new Node(NodeType.RightOperand, new DebugInformation(RightOperandName, 0, 2))));
            }
        }

        private void SetupOperandInitialisation(Node operatorHeader)
        {
            var opSetup = operatorHeader.Left;
            // For a dyadic operator, the left operand name sits one level deeper, in
            // opSetup.Left.Right.
            if (opSetup.NodeType == NodeType.MonadicOperatorHeader)
            {
                ProcedureType = ProcedureType.MonadicOperator;
                SetupLeftOperand(opSetup.Right);
            }
            else
            {
                ProcedureType = ProcedureType.DyadicOperator;
                SetupRightOperand(opSetup.Right);
                SetupLeftOperand(opSetup.Left.Right);
            }
        }

        /// <summary>
        /// Each new assignment is prepended. For a DyadicProcedureHeader the right argument is
        /// added first and the left second, so the list runs the left assignment before the right
        /// one.
        /// </summary>
        private void AddToArgumentInitialisation(Node expression)
        {
            if (InitArguments == null)
            {
                InitArguments = expression;
            }
            else
            {
                InitArguments = new Node(NodeType.ExpressionList, expression, new Node(NodeType.ExpressionList, new Node(NodeType.ExpressionSeparator), InitArguments));
            }
        }

        /// <summary>
        /// Builds the tree for target ← source, e.g. target x and source the ⍵ node.
        /// </summary>
        private static Node MakeTreeToInitArguments(Node target, Node source)
        {
            return new Node(
                   NodeType.Array,
                   new Node(
                       NodeType.Assignment,
                       target,
                       new Node(NodeType.AssignmentArrow)),
                   source);
        }

        public object CallDyadicOperator(dynamic leftArgument, dynamic leftOperand, dynamic rightOperand, dynamic rightArgument)
        {
            // The operand bindings live in this child context, and RunProcedure nests its own
            // context under it, so the body can see ⍺⍺ and ⍵⍵.
            AplContext localContext = new AplContext(Context, true);
            localContext.SetValue(LeftOperandName, leftOperand);
            localContext.SetValue(RightOperandName, rightOperand);

            var thisOperator = ToAplProcedure() as AplDyadicOperator;
            localContext.SetValue(ThisOperatorName, thisOperator);

            // ∇∇ is bound to the operator wrapper, while ∇ is bound to the value thisOperator.Call
            // returns for these operands.
            return RunProcedure(localContext, thisOperator.Call(leftOperand, rightOperand), leftArgument, rightArgument);
        }

        public object CallMonadicOperator(dynamic leftArgument, dynamic leftOperand, dynamic rightArgument)
        {
            AplContext localContext = new AplContext(Context, true);
            localContext.SetValue(LeftOperandName, leftOperand);

            var thisOperator = ToAplProcedure() as AplMonadicOperator;
            localContext.SetValue(ThisOperatorName, thisOperator);

            return RunProcedure(localContext, thisOperator.Call(leftOperand), leftArgument, rightArgument);
        }

        public object CallDyadic(dynamic left, dynamic right)
        {
            return RunProcedure(Context, ToAplProcedure(), left, right);
        }

        public object CallMonadic(dynamic arg)
        {
            // A monadic call reuses the dyadic path with the default left argument.
            return RunProcedure(Context, ToAplProcedure(), PrimitiveFunctions.DefaultLeftArgument, arg);
        }

        public object CallNilad()
        {
            // A nilad gets the default value for both arguments.
            return RunProcedure(Context, ToAplProcedure(), PrimitiveFunctions.DefaultLeftArgument, PrimitiveFunctions.DefaultLeftArgument);
        }

        internal object RunProcedure(AplContext context, object thisFunction, object leftArgument, object rightArgument)
        {
            // One child context per call, reused on every tail-recursive pass.
            var localContext = new AplContext(context, true);

            while (true)
            {
                localContext.SetValue(ThisFunctionName, thisFunction);
                localContext.SetValue(LeftArgumentName, leftArgument);
                localContext.SetValue(RightArgumentName, rightArgument);

                // Cleared on every pass, so the loop repeats only when this pass flags a tail
                // call.
                localContext.DoTailRecursion = false;
                localContext.IsFunctionBody = true;

                object result;

                if (Body.NodeType == NodeType.ExpressionList)
                {
                    result = AplInterpreter.InterpretExpressionList(Body, localContext);
                }
                else
                {
                    // A single-expression body is by definition its own last expression.
                    localContext.LastExpressionInProcedure = true;
                    result = AplInterpreter.WalkTree(Body, localContext);
                }

                // With no tail call flagged, the first result is the final one.
                if (localContext.DoTailRecursion == false)
                {
                    return result;
                }

                // For a tail call, the new arguments are read back from the context, and the body
                // runs again in the same context instead of in a nested call; ∇ stays the same
                // object.
                leftArgument = localContext.GetValue(LeftArgumentName);
                rightArgument = localContext.GetValue(RightArgumentName);

                // Reset runs before the next pass rebinds ∇, ⍺ and ⍵.
                localContext.Reset();
            }
        }

        public object ToAplProcedure()
        {
            // Returning the cached wrapper keeps ∇ and ∇∇ as the same object across all calls.
            if (AplProcedure != null)
            {
                return AplProcedure;
            }

            switch (ProcedureType)
            {
                case ProcedureType.Nilad:
                    AplProcedure = new AplNilad(Listing, CallNilad);
                    break;

                case ProcedureType.DyadicFunction:
                    // The cast gives the method group a concrete delegate type, since the Call
                    // methods take dynamic parameters.
                    AplProcedure = new AplFunction(Listing, (Func<object, object, object>)CallDyadic);
                    break;

                case ProcedureType.MonadicOperator:
                    AplProcedure = new AplMonadicOperator(Listing, (Func<object, object, object, object>)CallMonadicOperator);
                    break;

                case ProcedureType.DyadicOperator:
                    AplProcedure = new AplDyadicOperator(Listing, (Func<object, object, object, object, object>)CallDyadicOperator);
                    break;
            }

            return AplProcedure;
        }
    }
}
