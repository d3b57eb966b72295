/*
 * Evaluates APL source text: AplParser turns it into a Node tree, and WalkTree dispatches on each
 * node's type to a handler that evaluates child nodes by calling WalkTree again, reading and
 * writing variables through the AplContext it is given. Statement lists run in order and keep the
 * last value. A guard that fires sets BreakOutOfContext to stop its list. In a procedure body the
 * last statement is flagged, so a self call there updates the argument values and sets
 * DoTailRecursion instead of making a nested call. Strands, indexing, indexed and strand
 * assignment, and the binding of functions to arguments and of operators to operands are all
 * handled here; primitives come from PrimitiveNames, PrimitiveFunctions and MagicFunctions.
 * Evaluation can run on a BackgroundWorker, and the one static cache of built procedures is shared
 * by every context and thread under a lock.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using Telsalin.AplSharp.Interpreter.Parser;
using Telsalin.AplSharp.Interpreter.Runtime;
using System.Globalization;
using System.Diagnostics.CodeAnalysis;

namespace Telsalin.AplSharp.Interpreter
{
    public static class AplInterpreter
    {
        /// <summary>
        /// Interprets and evaluates the given APL code. Equivalent to typing the statement in an APL session.
        /// The set of global variables active will be that associated with the supplied AplSpace object.
        /// </summary>
        public static object Interpret(string apl, AplSpace space)
        {
            // The AplSpace supplies the context whose variables are read and written. A
            // MissingValue result, as from a statement list holding only separators or a top-level
            // guard that did not fire, is returned as null, so callers outside the interpreter
            // never see the internal marker type.
            object result = Interpret(apl, space.Context);
            return (!(result is MissingValue)) ? result : null;
        }

        /// <summary>
        /// Interprets and evaluates the given APL code. The set of global variables active will be those associated with the supplied context.
        /// </summary>
        private static object Interpret(string apl, AplContext context)
        {
            // The whole source text is parsed at once, and evaluation starts only if the top node
            // is not a syntax error.
            Node node = AplParser.Parse(apl);
            // A syntax error is raised at once, as evaluating any other unparsable node does.
            if (node.NodeType == NodeType.SyntaxError)
            {
                throw new SyntaxErrorException();
            }

            // With echo on, a lone statement S is wrapped as list(S, separator) so that it runs
            // through InterpretExpressionList and EvaluateAndEcho, which is where values get
            // written to the session. The loop evaluates S with echo and then skips the separator.
            // A node that is already a list needs no wrap, since each of its statements is echoed
            // there.
            if (context.EchoToSession && node.NodeType != NodeType.ExpressionList)
            {
                node = new Node(NodeType.ExpressionList, node, new Node(NodeType.ExpressionSeparator));
            }

            return WalkTree(node, context);
        }

        /// <summary>
        /// Interprets and evaluates the given APL code. The set of global variables active will be those associated with the supplied AplSpace object.
        /// Evaluation will take place on a background thread, allowing the caller thread to remain responsive.
        /// </summary>
        public static void InterpretInBackground_Blocking(string apl, AplSpace space, RunWorkerCompletedEventHandler completed)
        {
            // Each call gets a new worker, so several interpretations may run at once, sharing
            // static state such as UserProcedures and, if the same one is passed, the AplSpace.
            // The completed handler receives the value in its Result, or an exception thrown
            // during evaluation in Error, as BackgroundWorker does for exceptions raised in
            // DoWork.
            BackgroundWorker aplWorker = new BackgroundWorker();
            aplWorker.WorkerSupportsCancellation = false;
            aplWorker.WorkerReportsProgress = false;
            aplWorker.DoWork += new DoWorkEventHandler(InterpretInBackground_DoWork);
            aplWorker.RunWorkerCompleted += completed;
            // The source and space travel as one tuple because RunWorkerAsync takes a single
            // argument; the call returns once the worker has been started, not when evaluation
            // ends.
            aplWorker.RunWorkerAsync(new Tuple<string, AplSpace>(apl, space));
        }

        private static void InterpretInBackground_DoWork(object sender, DoWorkEventArgs e)
        {
            // This calls the public overload, so a MissingValue result has already been turned
            // into null by the time it reaches the completed handler.
            var args = (Tuple<string, AplSpace>)e.Argument;
            e.Result = Interpret(args.Item1, args.Item2);
        }

        /// <summary>
        /// Every evaluation step goes through this dispatcher: the node type picks the handler, and
        /// handlers call back here for their child nodes, so recursion depth follows tree depth.
        /// </summary>
        internal static object WalkTree(Node node, AplContext context)
        {
            // Runtime value nodes carry a value that was evaluated earlier, so it is returned as
            // it is, before the node type is looked at.
            if (node is RuntimeValueNode)
            {
                return ((RuntimeValueNode)node).Value;
            }

            switch (node.NodeType)
            {
                case NodeType.SyntaxError: throw new SyntaxErrorException();
                case NodeType.ExpressionList: return InterpretExpressionList(node, context);
                case NodeType.Expression: return InterpretExpression(node, context);
                case NodeType.Number: return InterpretNumber(node.Text);
                case NodeType.String: return InterpretString(node.Text);
                case NodeType.CharacterConstant: return InterpretCharacterConstant(node.Text);
                case NodeType.Array: return InterpretArray(node, context);
                case NodeType.MonadicFunction: return InterpretMonadicFunction(node, context);
                case NodeType.Function: return InterpretFunction(node, context);
                case NodeType.PrimitiveFunction: return InterpretPrimitiveFunction(node);
                case NodeType.MonadicOperator: return InterpretMonadicOperator(node, context);
                case NodeType.DyadicOperator: return InterpretDyadicOperator(node, context);
                case NodeType.Parenthesis: return InterpretParenthesis(node, context);
                // Argument, operand and operator references are plain variable lookups by their
                // text, the same as an ordinary name.
                case NodeType.LeftArgument:
                case NodeType.RightArgument:
                case NodeType.LeftOperand:
                case NodeType.RightOperand:
                case NodeType.ThisOperator:
                case NodeType.Name: return ResolveName(node, context);
                case NodeType.ThisFunction: return ResolveThisFunction(node, context);
                case NodeType.Guard: return EvaluateGuard(node, context);
                case NodeType.ProcedureDefinition: return InterpretProcedureDefinition(node, context);
                // Zilde yields the shared empty value held by PrimitiveFunctions.
                case NodeType.Zilde: return PrimitiveFunctions.Zilde;
                default: throw new SyntaxErrorException();
            }
        }

        /// <summary>
        /// Returns the value of the last statement that ran, or MissingValue if none ran. The list
        /// is a chain of ExpressionList nodes, each holding one statement in Left and the rest of
        /// the list in Right; the final non-list Right is the last statement.
        /// </summary>
        internal static object InterpretExpressionList(Node node, AplContext context)
        {
            var result = (object)MissingValue.Singleton;
            var thisNode = node;
            // A list ending in a separator whose left part is itself a list is unwrapped one
            // level, so its statements are run directly by this loop rather than through a nested
            // call.
            if (thisNode.Right.IsExpressionSeparator() &&
                thisNode.Left.IsExpressionList())
            {
                thisNode = thisNode.Left;
            }

            do
            {
                Node aplExpression = null;
                if (thisNode.NodeType == NodeType.ExpressionList)
                {
                    aplExpression = thisNode.Left;
                    thisNode = thisNode.Right;
                }
                else
                {
                    aplExpression = thisNode;
                    thisNode = null;
                    // Reaching the final statement of a procedure body sets
                    // LastExpressionInProcedure before that statement is evaluated;
                    // InterpretExpression and ResolveThisFunction read it to turn a self call into
                    // a tail call.
                    if (context.IsFunctionBody)
                    {
                        context.LastExpressionInProcedure = true;
                    }
                }

                // Separators produce no value and are skipped, so the result stays that of the
                // previous statement that ran.
                if (aplExpression != null && aplExpression.NodeType != NodeType.ExpressionSeparator)
                {
                    result = EvaluateAndEcho(aplExpression, context);
                    // A guard that fired sets BreakOutOfContext. It is cleared here so that it
                    // stops only this list and not the lists around it, and the guard's value
                    // becomes this list's result.
                    if (context.BreakOutOfContext)
                    {
                        context.BreakOutOfContext = false;
                        break;
                    }
                }
            } while (thisNode != null);

            return result;
        }

        /// <summary>
        /// Evaluates one statement and, when the context echoes to the session, writes its value
        /// out; MissingValue results are never written.
        /// </summary>
        private static object EvaluateAndEcho(Node expression, AplContext context)
        {
            var result = WalkTree(expression, context);
            if (context.EchoToSession && !(result is MissingValue))
            {
                bool echo = false;
                // Nested lists are not echoed here because their statements were already echoed
                // inside InterpretExpressionList. An Expression whose Left is an Assignment stays
                // silent, while guards and every other node type echo.
                switch (expression.NodeType)
                {
                    case NodeType.ExpressionList: echo = false; break;
                    case NodeType.Guard:
                    default: echo = true; break;
                    case NodeType.Expression: echo = expression.Left.NodeType != NodeType.Assignment; break;
                }

                if (echo)
                {
                    AplConsole.WriteLine(result);
                }
            }

            return result;
        }

        private static object InterpretExpression(Node node, AplContext context)
        {
            // An Expression node is parsed a second time, through ExpressionTreeWalker over its
            // own subtree with ExpressionBinding, and the tree that comes back is what gets
            // evaluated.
            var walker = new ExpressionTreeWalker(node, context);
            Node parsedExpression = AplParser.Parse(walker, AplParser.ExpressionBinding, false);

            if (context.LastExpressionInProcedure)
            {
                // This is the dyadic self-call shape: the bound tree's Left has ThisFunctionName
                // as its Right and the left argument as its Left, and the tree's Right is the
                // right argument. Instead of calling, the new values are stored under the argument
                // names, DoTailRecursion is set, the last-expression flag is cleared, and null is
                // returned where the call's value would be.
                if (parsedExpression.Left != null &&
                    parsedExpression.Left.Right != null &&
                    parsedExpression.Left.Right.Text == UserProcedure.ThisFunctionName)
                {
                    // The right argument is evaluated before the left, and both before either is
                    // stored, so the left expression still sees this pass's arguments.
                    var rightArgument = WalkTree(parsedExpression.Right, context);
                    context.SetValue(UserProcedure.LeftArgumentName, WalkTree(parsedExpression.Left.Left, context));
                    context.SetValue(UserProcedure.RightArgumentName, rightArgument);
                    context.DoTailRecursion = true;
                    context.LastExpressionInProcedure = false;
                    return null;
                }
                else if (parsedExpression.Left != null &&
                        parsedExpression.Left.NodeType == NodeType.Function &&
                        parsedExpression.Left.Text == UserProcedure.ThisFunctionName)
                {
                    //This is definitely a call to itself, so we can do the tail recursion
                    context.SetValue(UserProcedure.RightArgumentName, WalkTree(parsedExpression.Right, context));
                    context.SetValue(UserProcedure.LeftArgumentName, PrimitiveFunctions.DefaultLeftArgument);
                    context.DoTailRecursion = true;
                    context.LastExpressionInProcedure = false;
                    return null;
                }
            }

            // Any other expression, and every expression outside the last position of a procedure
            // body, is evaluated normally.
            return WalkTree(parsedExpression, context);
        }

        internal static object ResolveName(Node node, AplContext context)
        {
            // The context owns variable scope, so what happens for an unknown name is decided
            // there.
            return context.GetValue(node.Text);
        }

        /// <summary>
        /// Resolves a reference to ∇, which may need to call a niladic function
        /// </summary>
        internal static object ResolveThisFunction(Node node, AplContext context)
        {
            // Only a niladic value needs work here, because a nilad takes no argument and naming
            // it is the call; any other procedure is returned as a value for a caller to apply.
            var procedure = context.GetValue(node.Text);
            var nilad = procedure as AplNilad;
            if (nilad == null)
            {
                return procedure;
            }
            else if (context.LastExpressionInProcedure)
            {
                context.DoTailRecursion = true;
                context.LastExpressionInProcedure = false;
                return null;
            }
            else
            {
                return nilad.Call();
            }
        }

        private static object InterpretParenthesis(Node node, AplContext context)
        {
            var bracketed = node.Right;
            switch (bracketed.NodeType)
            {
                case NodeType.CloseParenthesis:
                case NodeType.ExpressionSeparator:
                    return MissingValue.Singleton;
            }

            // The inside of the parentheses is evaluated in a new context built over the current
            // one.
            var innerContext = new AplContext(context, false);
            var result = WalkTree(bracketed, innerContext);
            // Parentheses holding a statement list must end with an array value; any other result
            // raises a syntax error.
            if (bracketed.NodeType == NodeType.ExpressionList &&
                !result.IsArray())
            {
                throw new SyntaxErrorException();
            }

            return result;
        }

        /// <summary>
        /// A number becomes an int when it fits and a double otherwise. For example, "42" gives the
        /// int 42, "3000000000" is too large for int and gives the double 3E9, and "2.5" gives a
        /// double.
        /// </summary>
        private static object InterpretNumber(string text)
        {
            // APL writes negatives with the high minus ¯, so it is swapped for '-' before .NET
            // parses the text: "¯7" becomes "-7", which gives -7. The invariant culture keeps "."
            // as the decimal point whatever the machine's locale.
            string textNoMacron = text.Replace('¯', '-');
            var culture = CultureInfo.InvariantCulture;
            int intvalue;
            if (int.TryParse(textNoMacron, NumberStyles.Integer, culture, out intvalue))
            {
                return intvalue;
            }

            if (double.TryParse(textNoMacron, NumberStyles.Float, culture, out var doubleValue))
            {
                return doubleValue;
            }

            // Text that neither parser accepts raises a domain error whose message quotes the
            // original text, high minus included.
            throw new DomainErrorException(text + NumberOutOfRangeMessage);
        }

        private static string InterpretString(string text)
        {
            // The first and last characters, the quotes, are dropped and each doubled quote inside
            // is collapsed, so "a""b" gives a"b. The result is a .NET string, unlike a
            // single-quoted literal, which yields a char or an AplArray.
            return text.Substring(1, text.Length - 2).Replace("\"\"", "\"");
        }

        private static object InterpretCharacterConstant(string text)
        {
            // Quotes are stripped and '' collapses to ', then the length picks the shape: 0 gives
            // the empty character vector, 1 a char scalar, and more a character vector. For
            // example, 'it''s' gives it's, a vector of 4 chars.
            string content = text.Substring(1, text.Length - 2).Replace("''", "'");
            switch (content.Length)
            {
                // Every empty literal returns the same static EmptyCharacterVector instance.
                case 0: return EmptyCharacterVector;
                case 1: return content[0];
                default:
                    var value = new AplArray(content.Length);
                    for (int index = 0; index < content.Length; index++)
                    {
                        value.SetValue(content[index], index);
                    }
                    return value;
            }
        }

        private static object InterpretArray(Node node, AplContext context)
        {
            // An Array node either indexes a value, when its Right is an Index node, or forms a
            // strand of juxtaposed values.
            if (node.Right != null &&
                node.Right.NodeType == NodeType.Index)
            {
                // The indexed value is evaluated first, as the argument to IndexedArray; its
                // subscripts are evaluated afterwards inside EvaluateIndexNode.
                return IndexedArray(WalkTree(node.Left, context), node.Right, context);
            }

            //Spread elements, remembering that the tree is right-biased:
            int size = GetArraySize(node);

            // A size of 1 is handed to InterpretScalarArray, which accepts only a function call or
            // an assignment in the Left, the cases where GetArraySize stops early.
            if (size == 1)
            {
                return InterpretScalarArray(node, context);
            }

            var value = new AplArray(size);
            var workingNode = node;
            // Elements are filled from last to first. Each step stores the node's Right at the
            // current position and moves to its Left, and the node left over becomes element 0.
            // For 1 2 3 the loop stores 3 at 2, then 2 at 1, then 1 at 0, so elements are also
            // evaluated right to left.
            for (int index = value.Count - 1; index > 0; index--)
            {
                value.SetRavelValue(WalkTree(workingNode.Right, context), index);
                workingNode = workingNode.Left;
            }
            value.SetRavelValue(WalkTree(workingNode, context), 0);

            return value;
        }

        [SuppressMessage("Microsoft.Performance", "CA1800:DoNotCastUnnecessarily", Justification = "False positive, cast only happens once per branch.")]
        private static object IndexedArray(object array, Node indexNode, AplContext context)
        {
            // The value becomes an IAplArray and the index node becomes a list with one subscript
            // per axis; GetSubArray then selects from the two.
            return GetSubArray(array.ToIAplArray(), EvaluateIndexNode(indexNode, context));
        }

        private static AplArray EvaluateIndexNode(Node indexNode, AplContext context)
        {
            // The result is an AplArray with one entry per axis, in which a null entry stands for
            // the whole axis.
            switch (indexNode.Right.NodeType)
            {
                // Empty brackets give a single null subscript, and GetSubArray returns a rank-1
                // array unchanged for it.
                case NodeType.CloseBracket:
                    var nullResult = new AplArray(1);
                    nullResult.SetRavelValue(null, 0);
                    return nullResult;

                case NodeType.Number:
                case NodeType.LeftArgument:
                case NodeType.RightArgument:
                case NodeType.LeftOperand:
                case NodeType.RightOperand:
                case NodeType.Zilde:
                case NodeType.Name:
                case NodeType.QuadName:
                // Any single value-producing node is evaluated and stored as an array, giving a
                // one-axis index list.
                case NodeType.Expression:
                    var singleIndex = new AplArray(1);
                    singleIndex.SetRavelValue(WalkTree(indexNode.Right, context).ToIAplArray(), 0);
                    return singleIndex;

                case NodeType.SubscriptList:
                    return EvaluateSubscriptList(indexNode.Right, context);

                // Character subscripts are rejected as domain errors before anything is evaluated.
                case NodeType.String:
                case NodeType.CharacterConstant:
                    throw new DomainErrorException();

                default:
                    throw new SyntaxErrorException();
            }
        }

        /// <summary>
        /// The result shape joins the lengths of the subscripts but leaves out every axis whose
        /// subscript has exactly one element. A one-element first subscript with a three-element
        /// second one gives a 3-element vector; two elements and a whole 4-long axis give a 2×4
        /// matrix.
        /// </summary>
        private static object GetSubArray(IAplArray array, AplArray indexList)
        {
            // Empty brackets on a vector return the same array object, not a copy.
            if (indexList.Count == 1 && array.Rank == 1 && indexList.GetRavelValue(0) == null)
            {
                return array;
            }

            // One subscript per axis is required; a matrix indexed with a single subscript raises
            // a rank error.
            if (array.Rank != indexList.Count)
            {
                throw new RankErrorException();
            }

            var shape = array.Shape();
            // Null subscripts are expanded into the full index range of their axis before
            // counting.
            IAplArray[] populatedIndexList = MakePopulatedIndexList(indexList, shape);

            var counts = new int[populatedIndexList.Length];
            int shapeCount = 0;
            for (int iter = 0; iter < populatedIndexList.Length; iter++)
            {
                // With more than one axis, each subscript must be a scalar or a vector. Only
                // single-axis indexing accepts higher-rank subscripts, and their shape is applied
                // at the end.
                if (populatedIndexList.Length > 1 &&
                    populatedIndexList[iter].Rank > 1)
                {
                    throw new NonceErrorException("high rank indices are only supported for vectors at the moment.");
                }
                int subCount = populatedIndexList[iter].Count();
                counts[iter] = subCount;
                // shapeCount counts the axes that stay in the result. A one-element subscript
                // drops its axis, while an empty subscript keeps a zero-length axis.
                if (subCount != 1)
                {
                    shapeCount++;
                }
            }

            var indexerArrayShape = new int[shapeCount];
            for (int index = 0, indexerPosition = 0; index < counts.Length; index++)
            {
                if (counts[index] != 1)
                {
                    indexerArrayShape[indexerPosition] = counts[index];
                    indexerPosition++;
                }
            }

            // The result takes the source's prototypical element, so an empty selection still
            // carries it.
            AplArray resultArray = AplArray.NewArrayWithPrototype(indexerArrayShape, array.PrototypicalElement());
            // An empty result skips the loop. This matters because the starting position reads
            // element 0 of every subscript, and an empty subscript has none.
            if (resultArray.Count > 0)
            {
                // indexerBase holds the position inside each subscript list, and indexerArray
                // holds the source index named by that position; both start at the first element
                // of every subscript.
                var indexerBase = new int[counts.Length];
                var indexerArray = new int[counts.Length];
                for (int iter = 0; iter < indexerArray.Length; iter++)
                {
                    indexerArray[iter] = populatedIndexList[iter].GetRavelValue(0).ToInt32();
                }

                for (int valIter = 0; valIter < resultArray.Count; valIter++)
                {
                    resultArray.SetRavelValue(array.GetValue(indexerArray), valIter);
                    // In this odometer step the last axis advances first, and a wrap past its
                    // count resets it to 0 and carries into the axis before. With counts 2 and 3
                    // the visits go (0,0), (0,1), (0,2), (1,0), (1,1), (1,2), matching the
                    // row-major ravel order of the result. After the final element every axis
                    // wraps, and the loop then ends.
                    for (int subIter = indexerArray.Length - 1; subIter >= 0; subIter--)
                    {
                        indexerBase[subIter]++;
                        bool carryOccurred = false;
                        if (indexerBase[subIter] >= counts[subIter])
                        {
                            indexerBase[subIter] = 0;
                            carryOccurred = true;
                        }
                        indexerArray[subIter] = populatedIndexList[subIter].GetRavelValue(indexerBase[subIter]).ToInt32();
                        if (carryOccurred == false)
                        {
                            break;
                        }
                    }
                }
            }

            // One-axis indexing takes the subscript's own shape. A one-element vector subscript
            // still gives a one-element vector, where the dropped-axis rule alone would give a
            // scalar, and a 2×2 subscript gives a 2×2 result.
            if (populatedIndexList.Length == 1 && populatedIndexList[0].Rank >= 1)
            {
                return resultArray.Reshape(populatedIndexList[0].Shape());
            }
            else if (resultArray.IsSimpleScalar())
            {
                return resultArray.GetRavelValue(0);
            }
            else
            {
                return resultArray;
            }
        }

        private static IAplArray[] MakePopulatedIndexList(AplArray indexList, int[] arrayShape)
        {
            // Gives one IAplArray per axis, with a null entry replaced by IndexGenerator of that
            // axis's length, meaning every index along it. The index list and arrayShape must have
            // the same length, which both callers check first.
            var populated = new IAplArray[indexList.Count];
            for (int thisIndex = 0; thisIndex < populated.Length; thisIndex++)
            {
                var subscript = indexList.GetRavelValue(thisIndex);
                if (subscript == null)
                {
                    populated[thisIndex] = (IAplArray)PrimitiveFunctions.IndexGenerator(arrayShape[thisIndex]);
                }
                else
                {
                    populated[thisIndex] = subscript.ToIAplArray();
                }
            }
            return populated;
        }

        internal static AplArray EvaluateSubscriptList(Node node, AplContext context)
        {
            // Builds one slot per subscript of a ;-separated list, filling from the last slot to
            // the first while walking down the Left side. Slots left empty, as in [;2], hold
            // MissingSubscript (null), which is later read as the whole axis.
            int count = GetSubscriptListSize(node);
            var array = new AplArray(count);
            Node thisNode = node;
            bool replacedEmptySubscript = false;
            // The index drops by one slot per step unless a branch adjusts it.
            for (int index = array.Count - 1; index >= 0; index--)
            {
                // A leaf with no children ends the walk, leaving the current slot and, if there is
                // one, the slot before it empty.
                if (thisNode.Left == null && thisNode.Right == null)
                {
                    replacedEmptySubscript = false;
                    array.SetRavelValue(MissingSubscript, index);
                    index--;
                    if (index < 0) {
                        break;
                    }
                    array.SetRavelValue(MissingSubscript, index);
                    break;
                }
                else if (thisNode.Left.NodeType == NodeType.SubscriptList && thisNode.Right.NodeType == NodeType.SubscriptList)
                {
                    if(replacedEmptySubscript){
                        index++;
                        replacedEmptySubscript = false;
                    }else{
                        array.SetRavelValue(MissingSubscript, index);
                    }
                    thisNode = thisNode.Left;
                }
                else if (thisNode.Left.NodeType == NodeType.SubscriptList)
                {
                    array.SetRavelValue(WalkTree(thisNode.Right, context), index);
                    thisNode = thisNode.Left;
                    replacedEmptySubscript = true;
                }
                else
                {
                    // Here the Left holds the first subscript. The current slot is left empty when
                    // there is a slot before it, the subscript goes one slot earlier, and the walk
                    // ends.
                    if (thisNode.Right.NodeType == NodeType.SubscriptList)
                    {
                        replacedEmptySubscript = false;
                        if (index > 0)
                        {
                            array.SetRavelValue(MissingSubscript, index);
                            index--;
                        }
                        array.SetRavelValue(WalkTree(thisNode.Left, context), index);
                        break;
                    }
                    else
                    {
                        throw new SyntaxErrorException();
                    }
                }
            }

            return array;
        }

        internal static int GetSubscriptListSize(Node node)
        {
            Node nodeWorker = node;
            // The count starts at 1 and adds one for each ";" leaf found as a Right child along
            // the Left spine, stopping after a bare ";" node at the bottom. One separator found
            // gives 2 subscripts; two give 3.
            int index = 1;
            while (nodeWorker != null)
            {
                if (nodeWorker.Left == null && nodeWorker.Right == null && nodeWorker.Text == ";")
                {
                    index++;
                    break;
                }
                var rightNode = nodeWorker.Right;
                if (rightNode != null && rightNode.Left == null && rightNode.Right == null && rightNode.Text == ";")
                {
                    index++;
                }
                nodeWorker = nodeWorker.Left;
            }
            return index;
        }

        private static object InterpretScalarArray(Node node, AplContext context)
        {
            var left = node.Left;
            var right = node.Right;
            // The Left picks the kind of single-element node: a curried function applies its bound
            // left argument, a primitive or named function is called monadically, and an
            // assignment stores the value of the Right.
            switch(left.NodeType){
                case NodeType.MonadicFunction:
                    return CallMonadicFunction(left, right, context);
                case NodeType.PrimitiveFunction:
                case NodeType.Function:
                    return CallFunctionMonadically(left, right, context);

                case NodeType.Assignment:
                    return EvaluateAssignment(left, right, context);

                default:
                    throw new SyntaxErrorException();
            }
        }

        private static object EvaluateAssignment(Node targetNode, Node valueNode, AplContext context)
        {
            // The value is evaluated before the target is examined, so a right side that fails
            // leaves the target unchanged. The target node's Right must be the assignment arrow
            // and its Left the actual target.
            object valueObj = WalkTree(valueNode, context);

            switch (targetNode.Right.NodeType)
            {
                case NodeType.AssignmentArrow:
                    return SimpleAssignment(targetNode.Left, valueObj, context);

                default:
                    throw new SyntaxErrorException();
            }
        }

        private static object SimpleAssignment(Node targetNode, object value, AplContext context)
        {
            // Every successful branch returns the assigned value, so an assignment still yields a
            // value to whatever contains it.
            switch (targetNode.NodeType)
            {
                case NodeType.Name:
                    context.SetValue(targetNode.Text, value);
                    return value;

                // Parentheses around a single name assign like a bare name; around several names,
                // parsed as an Expression, they assign a strand with one value per name.
                case NodeType.Parenthesis:
                    var name = targetNode.Right;
                    switch (name.NodeType)
                    {
                        case NodeType.Name:
                            {
                                context.SetValue(targetNode.Right.Text, value);
                                return value;
                            }

                        case NodeType.Expression:
                            {
                                StrandAssign(targetNode.Right, value, context);
                                return value;
                            }

                        default: throw new SyntaxErrorException();
                    }

                case NodeType.QuadName:
                    // Assigning to ⎕ writes the value to the console.
                    if (targetNode.Text == "⎕")
                    {
                        AplConsole.WriteLine(value);
                    }
                    return value;

                case NodeType.Expression:
                    // An indexed target such as x[i] arrives as an Expression whose Right is an
                    // Index node.
                    if (targetNode.Right != null &&
                        targetNode.Right.NodeType == NodeType.Index)
                    {
                        return IndexedAssignment(targetNode.Left, targetNode.Right, value, context);
                    }
                    else
                    {
                        throw new SyntaxErrorException();
                    }

                default:
                    throw new SyntaxErrorException();
            }
        }

        /// <summary>
        /// Assigns into selected positions of a named array and stores the changed array back under
        /// the same name. The value returned is the right side, not the updated array.
        /// </summary>
        private static object IndexedAssignment(Node dataNode, Node indexNode, object value, AplContext context)
        {
            string name = null;
            // Argument and operand names cannot take indexed assignment and raise a syntax error
            // that names them; only a plain variable name goes on.
            switch (dataNode.NodeType)
            {
                case NodeType.LeftArgument:
                case NodeType.RightArgument:
                case NodeType.LeftOperand:
                case NodeType.RightOperand:
                    throw new SyntaxErrorException(dataNode.Text + " is read only.");

                case NodeType.Name:
                    name = dataNode.Text;
                    break;

                case NodeType.ThisFunction:
                case NodeType.Zilde:
                case NodeType.SubscriptList:
                default: throw new SyntaxErrorException();
            }

            object targetValue = WalkTree(dataNode, context);
            if (!targetValue.IsArray()) {
                throw new DomainErrorException();
            }

            AplArray target;
            // A stored AplArray is cloned and the change is made on the clone, which is then
            // written through the context with ReplaceValue rather than into the object the
            // variable held.
            if (targetValue is AplArray) {
                target = ((AplArray)targetValue).Clone();
            }
            else if (targetValue is IndexArray) {
                // An IndexArray is converted to an AplArray so that positions can be set.
                target = ((IndexArray)targetValue).ToAplArray();
            }
            else if (targetValue is IAplArray) {
                throw new DomainErrorException("Cannot convert " + targetValue.GetType().FullName + " to AplArray");
            }
            else {
                target = AplArray.NewScalar(targetValue);
            }

            var shape = target.Shape();
            AplArray indexList = EvaluateIndexNode(indexNode, context);

            // As with reading, one subscript per axis is required.
            if (indexList.Count != shape.Length)
            {
                throw new RankErrorException();
            }

            IAplArray resultToInsert = value.ToIAplArray();
            var resultToInsertShape = resultToInsert.Shape();

            // A scalar-equivalent value goes into every selected position; any other value must
            // have as many axes as there are subscripts.
            bool isResultScalar = resultToInsert.IsScalarEquivalent;
            if (!isResultScalar && resultToInsert.Rank != indexList.Count)
            {
                throw new RankErrorException();
            }

            IAplArray[] populatedIndexList = MakePopulatedIndexList(indexList, shape);
            var counts = new int[populatedIndexList.Length];
            for (int iter = 0; iter < counts.Length; iter++)
            {
                counts[iter] = populatedIndexList[iter].Count;
            }

            // traversalLength is the number of selected positions, the product of the subscript
            // lengths, so lengths 2 and 3 give 6. With an empty subscript it is 0, and the method
            // returns at once, leaving the variable untouched.
            int traversalLength = 1;
            for (int index = 0; index < counts.Length; index++)
            {
                traversalLength *= counts[index];
            }

            if (traversalLength < 1)
            {
                return value;
            }

            object scalarResult = null;
            if (resultToInsert.IsScalarEquivalent)
            {
                scalarResult = resultToInsert.GetRavelValue(0);
            }
            else
            {
                // Unlike reading, no axis is dropped here, so a non-scalar value must match the
                // subscript lengths axis by axis. For subscript lengths 2 and 3, a 2×3 value fits
                // and a 3×2 value raises a length error.
                for (int index = 0; index < resultToInsertShape.Length; index++)
                {
                    if (resultToInsertShape[index] != counts[index])
                    {
                        throw new LengthErrorException();
                    }
                }
            }

            // This is the same odometer walk as in GetSubArray, with the last axis fastest, so the
            // k-th position visited takes the value's k-th ravel element.
            var indexerBase = new int[counts.Length];
            var indexerArray = new int[counts.Length];
            for (int index = 0; index < indexerArray.Length; index++)
            {
                indexerArray[index] = populatedIndexList[index].GetRavelValue(0).ToInt32();
            }

            for (int index = 0; index < traversalLength; index++)
            {
                target.SetValue(isResultScalar ? scalarResult : resultToInsert.GetRavelValue(index), indexerArray);
                for (int subIter = indexerArray.Length - 1; subIter >= 0; subIter--)
                {
                    indexerBase[subIter]++;
                    bool carryOccurred = false;
                    if (indexerBase[subIter] >= counts[subIter])
                    {
                        indexerBase[subIter] = 0;
                        carryOccurred = true;
                    }
                    indexerArray[subIter] = populatedIndexList[subIter].GetRavelValue(indexerBase[subIter]).ToInt32();
                    if (carryOccurred == false) 
                    {
                        break;
                    }
                }
            }

            if (name != null)
            {
                // The updated clone replaces the variable's value in the context.
                context.ReplaceValue(name, target);
            }

            return value;
        }

        /// <summary>
        /// Handles (a b c)←v. The value must be a scalar or a vector: a scalar goes into every
        /// name, and a vector must have one element per name. Names are walked from rightmost to
        /// leftmost while values are taken from last to first, so (a b c)←1 2 3 sets c to 3, then b
        /// to 2, then a to 1.
        /// </summary>
        private static void StrandAssign(Node name, object value, AplContext context)
        {
            int size = GetNameStrandSize(name);

            IAplArray valueArray;
            if (value.IsIAplArray())
            {
                valueArray = (IAplArray)value;
                if (valueArray.Rank > 1)
                {
                    throw new RankErrorException();
                }
            }
            else
            {
                // Non-array values are wrapped as a scalar so that the same loop serves both
                // cases.
                valueArray = AplArray.NewScalar(value);
            }

            if (!valueArray.IsScalarEquivalent && valueArray.Count != size)
            {
                throw new LengthErrorException();
            }

            Node nameNode = name;
            var valueElement = valueArray.GetValue(valueArray.Count - 1);
            int valueIndex = valueArray.Count - 2;
            while (nameNode != null)
            {
                // The bottom node of the name chain has no Left and is itself the first name;
                // every node above it carries its name in Right.
                if (nameNode.Left == null)
                {
                    context.SetValue(nameNode.Text, valueElement);
                }
                else
                {
                    context.SetValue(nameNode.Right.Text, valueElement);
                }

                nameNode = nameNode.Left;
                // For a scalar, valueIndex starts at -1, so valueElement never changes and every
                // name receives the one element.
                if (valueIndex >= 0)
                {
                    valueElement = valueArray.GetValue(valueIndex);
                    valueIndex--;
                }
            }
        }

        private static int GetNameStrandSize(Node node)
        {
            // There is one name per node along the Left chain, the bottom node included.
            Node nameIterator = node;
            int nameCount = 0;
            while (true)
            {
                nameCount++;
                if (nameIterator.Left == null)
                {
                    return nameCount;
                }
                nameIterator = nameIterator.Left;
            }
        }

        private static int GetArraySize(Node node)
        {
            //Right biased depth-first-to-leftmost-terminator traversal, counting leaves, stopping at any non-arrays
            Node workingNode = node;
            // For 1 2 3 the chain holds 3 nodes, giving 3. When the top node's Left is a function,
            // as in a function applied to an argument, the count stops at 1.
            int leafCount = 0;
            while (true)
            {
                leafCount++;
                if (workingNode.Left == null)
                {
                    return leafCount;
                }
                switch (workingNode.Left.NodeType)
                {
                    case NodeType.PrimitiveFunction:
                    case NodeType.DyadicPrimitiveOperator:
                    case NodeType.MonadicOperator:
                    case NodeType.DyadicOperator:
                    case NodeType.MonadicFunction:
                    case NodeType.Function:
                    case NodeType.Assignment:
                        return leafCount;

                    default:
                        workingNode = workingNode.Left; break;
                }
            }
        }

        private static object EvaluateGuard(Node guard, AplContext context)
        {
            // The guard's Left holds the condition and its Right the result; if the condition side
            // still carries the colon as its Right, the condition is that node's Left.
            Node condition = guard.Left;
            Node result = guard.Right;

            if (condition.Right != null && condition.Right.NodeType == NodeType.Colon)
            {
                condition = condition.Left;
            }

            var guardOutput = WalkTree(condition, context);
            // The condition must be a number or a single-element array. Any larger array makes the
            // guard yield MissingValue without firing, rather than raising an error.
            if (!guardOutput.IsNumber())
            {
                var arrayGuardOutput = guardOutput.ToIAplArray();
                if (!arrayGuardOutput.IsScalarEquivalent)
                {
                    return MissingValue.Singleton;
                }
                guardOutput = arrayGuardOutput.GetRavelValue(0);
            }

            // The guard fires only when the value matches 1; 0 or any other number falls through
            // to MissingValue, and the statement list carries on.
            if (PrimitiveFunctions.Match(1, guardOutput))
            {
                // The guarded result is the last expression a procedure body runs, so it is
                // flagged as such before evaluation, letting a self call there become a tail call.
                if (context.IsFunctionBody)
                {
                    context.LastExpressionInProcedure = true;
                }
                // A result that is only a colon gives MissingValue. BreakOutOfContext makes the
                // enclosing InterpretExpressionList stop after this statement.
                var subresult = result.NodeType == NodeType.Colon ? MissingValue.Singleton : WalkTree(result, context);
                context.BreakOutOfContext = true;
                return subresult;
            }
            return MissingValue.Singleton;
        }

        private static object CallMonadicFunction(Node functionNode, Node argumentNode, AplContext context)
        {
            // The argument is evaluated before the function, in APL's right-to-left order, and a
            // missing argument raises a value error.
            var argument = WalkTree(argumentNode, context);
            if (argument is MissingValue)
            {
                throw new ValueErrorException(argument.ToString());
            }

            var function = WalkTree(functionNode, context);
            // Only a CurriedAplFunction, a dyadic function whose left argument was bound by
            // CurryDyadicFunction, can be applied here.
            if (function is CurriedAplFunction)
            {
                return ((CurriedAplFunction)function).CallFunction(argument);
            }
            else
            {
                throw new SyntaxErrorException();
            }
        }

        /// <summary>
        /// The function is called with the default left argument, i.e. monadically.
        /// </summary>
        private static object CallFunctionMonadically(Node functionNode, Node rightArgumentNode, AplContext context)
        {
            // The right argument is evaluated before the function and must have a value; the
            // function then receives PrimitiveFunctions.DefaultLeftArgument as its left argument.
            var rightArgument = WalkTree(rightArgumentNode, context);
            if (rightArgument is MissingValue)
            {
                throw new ValueErrorException(rightArgument.ToString());
            }

            var function = WalkTree(functionNode, context);
            if (function is AplFunction)
            {
                return ((AplFunction)function).Call(PrimitiveFunctions.DefaultLeftArgument, rightArgument);
            }
            else
            {
                throw new SyntaxErrorException();
            }
        }

        private static object InterpretMonadicFunction(Node node, AplContext context)
        {
            // The Left is a left argument and the Right is the function it binds to; the result is
            // a curried function waiting for its right argument.
            var operand = node.Left;
            var function = node.Right;
            switch (function.NodeType)
            {
                // The slash and backslash glyphs, first-axis forms included, act as functions here
                // because their left is an array: in 1 0 1/ the array 1 0 1 becomes the left
                // argument of Replicate, and likewise for Expand.
                case NodeType.PrimitiveFoperator:
                    switch (function.Text[0]) 
                    {
                        case '⌿': return CurryDyadicFunction(MagicFunctions.ReplicateFirst, operand, context);
                        case '/': return CurryDyadicFunction(MagicFunctions.Replicate, operand, context);
                        case '\\': return CurryDyadicFunction(MagicFunctions.Expand, operand, context);
                        case '⍀': return CurryDyadicFunction(MagicFunctions.ExpandFirst, operand, context);
                        default:
                            throw new SyntaxErrorException();
                    }

                case NodeType.PrimitiveFunction:
                case NodeType.Function:
                    AplFunction func = WalkTree(function, context) as AplFunction;
                    if (func != null)
                    {
                        return CurryDyadicFunction(func, operand, context);
                    }
                    else
                    {
                        throw new ArgumentException("Unrecognised function type");
                    }

                // A monadic function node with an Assignment in the Left means the function is the
                // value being assigned.
                case NodeType.MonadicFunction:
                    switch (operand.NodeType)
                    {
                        case NodeType.Assignment:
                            return EvaluateAssignment(operand, function, context);

                        default:
                            throw new SyntaxErrorException();
                    }

                default:
                    throw new SyntaxErrorException();
            }
        }

        private static CurriedAplFunction CurryDyadicFunction(AplFunction aplFunction, Node left, AplContext context)
        {
            // The left argument is evaluated now, before any right argument exists, and a missing
            // value raises a value error.
            var leftOperand = WalkTree(left, context);
            if (leftOperand is MissingValue)
            {
                throw new ValueErrorException(leftOperand.ToString());
            }

            return new CurriedAplFunction(aplFunction, leftOperand);
        }

        private static object InterpretFunction(Node node, AplContext context)
        {
            // The Left is the operand of the monadic operator in the Right; an Assignment in the
            // Left instead means a function value is being assigned.
            var arg = node.Left;
            var mop = node.Right;

            if (arg.NodeType == NodeType.Assignment)
            {
                return EvaluateAssignment(arg, mop, context);
            }

            if (mop.NodeType == NodeType.MonadicOperator)
            {
                return EvaluateMonadicOperatorCall(arg, mop, context);
            }
            else if (mop.NodeType == NodeType.MonadicPrimitiveOperator)
            {
                return EvaluateMonadicPrimitiveOperatorCall(arg, mop, context);
            }
            else if (mop.NodeType == NodeType.PrimitiveFoperator)
            {
                return EvaluateMonadicPrimitiveOperatorCall(arg, mop, context);
            }
            else
            {
                throw new SyntaxErrorException();
            }
        }

        private static object InterpretMonadicOperator(Node node, AplContext context)
        {
            var left = node.Left;
            var right = node.Right;

            // A MonadicOperator node is handled only as the value of an assignment; any other
            // shape is a syntax error.
            if (left.NodeType == NodeType.Assignment)
            {
                return EvaluateAssignment(left, right, context);
            }
            else {
                throw new SyntaxErrorException();
            }
        }

        private static object InterpretDyadicOperator(Node node, AplContext context)
        {
            var left = node.Left;
            var right = node.Right;

            // A DyadicOperator node is handled only as the value of an assignment; any other shape
            // is a syntax error.
            if (left.NodeType == NodeType.Assignment)
            {
                return EvaluateAssignment(left, right, context);
            }
            else {
                throw new SyntaxErrorException();
            }
        }

        private static object EvaluateMonadicPrimitiveOperatorCall(Node operandNode, Node operatorNode, AplContext context)
        {
            // The operand is evaluated first and must have a value; the glyph is then resolved to
            // a monadic operator and applied to it.
            var operand = WalkTree(operandNode, context);
            if (operand is MissingValue)
            {
                throw new ValueErrorException(operand.ToString());
            }

            var procedure = PrimitiveNames.ProcedureFromName(operatorNode.Text);
            var monadicOperator = procedure as AplMonadicOperator;
            return monadicOperator.Call(operand);
        }

        private static object EvaluateMonadicOperatorCall(Node operandNode, Node operatorNode, AplContext context)
        {
            // A Dot on the operator's left marks the product forms: with Jot as the operand it is
            // an outer product; otherwise the operand and the Right are the two functions of an
            // inner product.
            if (operatorNode.Left != null && operatorNode.Left.NodeType == NodeType.Dot)
            {
                //Outer product and inner product are special cases, and are handled separately
                if (operandNode.NodeType == NodeType.Jot)
                {
                    return EvaluateOuterProduct(operatorNode.Right, context);
                }
                else
                {
                    return EvaluateInnerProduct(operandNode, operatorNode.Right, context);
                }
            }

            var operand = WalkTree(operandNode, context);
            if (operand is MissingValue)
            {
                throw new ValueErrorException(operand.ToString());
            }

            // For a dyadic operator, the operator node's Left holds the operator and its Right the
            // right operand. The operand evaluated above is the left one, so it is evaluated
            // before the right operand.
            if (operatorNode.Left != null)
            {
                switch (operatorNode.Left.NodeType)
                {
                    case NodeType.DyadicPrimitiveOperator:
                    case NodeType.DyadicOperator:
                    case NodeType.Jot:
                        var otherOperand = WalkTree(operatorNode.Right, context);
                        return CallDyadicOperator(operatorNode.Left, operand, otherOperand);
                }
            }

            // An operator carried by a RuntimeValueNode is applied directly if it is an
            // AplMonadicOperator.
            if (operatorNode is RuntimeValueNode)
            {
                var monadicOperator = ((RuntimeValueNode)operatorNode).Value as AplMonadicOperator;
                if (monadicOperator != null)
                {
                    return monadicOperator.Call(operand);
                }
            }

            throw new SyntaxErrorException();
        }

        private static object EvaluateOuterProduct(Node functionOperand, AplContext context)
        {
            // The right side of the outer product must evaluate to a function; the result is
            // whatever OuterProduct returns for it.
            var aplFunction = WalkTree(functionOperand, context);
            if (!(aplFunction is AplFunction))
            {
                throw new SyntaxErrorException("Outer product takes a function as it's right argument.");
            }
            return MagicFunctions.OuterProduct.Call((AplFunction)aplFunction);
        }

        private static object EvaluateInnerProduct(Node leftOperand, Node rightOperand, AplContext context)
        {
            // The right operand is evaluated before the left, in APL's right-to-left order.
            var rightOperandObj = WalkTree(rightOperand, context);
            var leftOperandObj = WalkTree(leftOperand, context);

            return MagicFunctions.InnerProduct.Call(leftOperandObj, rightOperandObj);
        }

        private static object CallDyadicOperator(Node operatorNode, object leftOperand, object rightOperand)
        {
            // Both operands must have values. Jot and primitive dyadic operators are found by
            // glyph; any other operator must come as a RuntimeValueNode holding an
            // AplDyadicOperator.
            if (leftOperand is MissingValue)
            {
                throw new ValueErrorException(leftOperand.ToString());
            }
            if (rightOperand is MissingValue)
            {
                throw new ValueErrorException(rightOperand.ToString());
            }

            AplDyadicOperator aplOperator;
            switch (operatorNode.NodeType)
            {
                case NodeType.Jot:
                case NodeType.DyadicPrimitiveOperator:
                    aplOperator = PrimitiveNames.ProcedureFromName(operatorNode.Text) as AplDyadicOperator;
                    if (aplOperator == null)
                    {
                        throw new SyntaxErrorException();
                    }
                    return aplOperator.Call(leftOperand, rightOperand);

                default:
                    var runtimeValueNode = operatorNode as RuntimeValueNode;
                    if (runtimeValueNode != null)
                    {
                        aplOperator = runtimeValueNode.Value as AplDyadicOperator;
                        if (aplOperator != null)
                        {
                            return aplOperator.Call(leftOperand, rightOperand);
                        }
                    }
                    throw new SyntaxErrorException();
            }

        }

        private static AplFunction InterpretPrimitiveFunction(Node node)
        {
            // A glyph that names an operator, or nothing at all, raises a syntax error.
            AplFunction function = PrimitiveNames.ProcedureFromName(node.Text) as AplFunction;
            if (function == null)
            {
                throw new SyntaxErrorException();
            }
            else
            {
                return function;
            }
        }

        private static object InterpretProcedureDefinition(Node node, AplContext context)
        {
            object procedure;
            // The lock spans lookup, construction and insertion, so two threads evaluating the
            // same definition at the same time build it only once.
            lock (UserProcedures)
            {
                // The cache is keyed by the definition's Node, so evaluating the same definition
                // node again reuses the procedure built the first time.
                if (!UserProcedures.TryGetValue(node, out procedure))
                {
                    procedure = new UserProcedure(node, context).ToAplProcedure();
                    //Don't cache the definition if it is being defined within another function - we depend on a different value for ∇
                    if (!context.Contains(UserProcedure.ThisFunctionName))
                    {
                        UserProcedures.Add(node, procedure);
                    }
                }
            }

            // A niladic procedure is run at once and its result returned; other procedures are
            // returned as values.
            var nilad = procedure as AplNilad;
            if (nilad != null)
            {
                return nilad.Call();
            }
            else
            {
                return procedure;
            }
        }

        /// <summary>
        /// This text is appended to the number's text in the domain error raised by
        /// InterpretNumber.
        /// </summary>
        private const string NumberOutOfRangeMessage = " is outside of the range ¯1.7976931348623157e308 to 1.7976931348623157e308";

        /// <summary>
        /// Built once and returned for every empty character literal.
        /// </summary>
        private static AplArray EmptyCharacterVector = AplArray.NewEmptyVector(' ');
        
        /// <summary>
        /// Shared across all contexts and threads, so evaluations running in the background at the
        /// same time all use it; every use holds its lock.
        /// </summary>
        private static Dictionary<Node, object> UserProcedures = new Dictionary<Node, object>();

        /// <summary>
        /// Null marks a subscript left empty between separators. MakePopulatedIndexList expands it
        /// into the whole axis, and GetSubArray treats a lone null on a vector as the whole vector.
        /// </summary>
        private static object MissingSubscript = null;
    }
}
