/*
 * Implements APL join (catenation), ravel, partition and enclose as overload sets chosen at run
 * time: public entry points pass dynamic arguments on, so a plain value and an IAplArray reach
 * different private bodies. Joining two plain values builds a two-element vector. Mixed joins wrap
 * the plain side with ToScalarAplArray and fall through to the array-array overload. That overload
 * settles empty operands, catenates ravels for rank one or less, and sends higher ranks to
 * routines that catenate along the last axis.
 */
using System;
using Telsalin.AplSharp.Interpreter.Runtime;

namespace Telsalin.AplSharp.Interpreter
{
    internal static partial class PrimitiveFunctions
    { 
        //---------------------------------------------------------------------
        // Join (Left:object, Right:object) : object 
        //---------------------------------------------------------------------

        private static object _Join (dynamic left, dynamic right)
        {
            // Two plain values always become a two-element vector, for example 3 and 4 give the
            // vector 3 4.
            AplArray array = new AplArray (2);

            array.SetRavelValue (left, 0);
            array.SetRavelValue (right, 1);

            return array;
        }

        private static object _Join(dynamic left, IAplArray right)
        {
            // Wrapping the plain value lets the array-array overload apply its empty-operand and
            // rank rules to both sides alike.
            return _Join(ToScalarAplArray (left), right);
        }

        private static object _Join(IAplArray left, dynamic right)
        {
            return _Join(left, ToScalarAplArray (right));
        }

        private static object _Join(IAplArray left, IAplArray right)
        {
            // If either side has rank above one, the join runs along the last axis; otherwise both
            // operands are treated as their ravels.
            if (left.Rank > 1 || right.Rank > 1)
                return _JoinHighRank (left, right);

            // With an empty left side, two empties give an empty vector whose prototype comes from
            // the left. A right side for which IsSimpleScalar() holds is returned as its bare
            // element, not as an array.
            if (left.Count == 0)
            {
                if (right.Count == 0)
                    return AplArray.NewEmptyVector (left.PrototypicalElement ());

                if (right.IsSimpleScalar())
                    return right.GetRavelValue (0);

                return right;
            }

            if (right.Count == 0)
            {
                if (left.IsSimpleScalar())
                    return left.GetRavelValue (0);

                return left;
            }

            // Both sides are non-empty here, so left elements fill positions 0 to LeftCount-1 and
            // right elements follow; lengths 2 and 3 give a length-5 result with the right side at
            // positions 2 to 4.
            int LeftCount = left.Count;
            int RightCount = right.Count;

            int ResultCount = LeftCount + RightCount;
            var result = new AplArray (ResultCount);

            for (int Index = 0; Index < LeftCount; Index++)
                result.SetRavelValue (left.GetRavelValue (Index), Index);

            for(int Index = 0; Index < RightCount; Index++)
                result.SetRavelValue (right.GetRavelValue (Index), LeftCount + Index);

            return result;
        }

        private static AplArray _JoinHighRank (IAplArray left, IAplArray right)
        {
            // A scalar on either side is inserted as an extra column instead of being checked for
            // rank.
            if (left.Rank == 0)
                return _JoinHighRankScalarArray (left.GetRavelValue (0), right);

            if (right.Rank == 0)
                return _JoinHighRankArrayScalar (left, right.GetRavelValue (0));

            // Otherwise the ranks must match exactly, or a rank error is thrown.
            if (left.Rank != right.Rank)
                throw new RankErrorException ();

            int Rank = left.Rank;
            int ProductOfLeadingAxes = 1;

            int [] ResultShape = new int [Rank];
            int Axis; 
            int LeftCurrentAxis;

            // Every axis but the last must agree, and the product of those leading lengths is the
            // number of rows; shapes 2×3 and 2×4 give ProductOfLeadingAxes 2 and a 2×7 result.
            for(Axis = 0; Axis < (Rank - 1); Axis++)
            {
                LeftCurrentAxis = left.GetLength (Axis);

                if (LeftCurrentAxis != right.GetLength (Axis))
                    throw new LengthErrorException ();

                ProductOfLeadingAxes *= LeftCurrentAxis;
                ResultShape [Axis] = LeftCurrentAxis;
            }

            int LeftLastAxis = left.GetLength (Rank	- 1);
            int RightLastAxis = right.GetLength (Rank - 1);

            ResultShape [ResultShape.Length - 1] = LeftLastAxis + RightLastAxis;

            var result = new AplArray (ResultShape);

            int LeftIndex = 0;
            int RightIndex = 0;
            int ResultIndex = 0;

            // The ravels are row-major, so each row is one left row followed by one right row, and
            // the three running indices just advance in step. For 2×3 and 2×4, left 0..2 goes to
            // 0..2, right 0..3 to 3..6, then left 3..5 to 7..9.
            for(int LeadIndex = 0; LeadIndex < ProductOfLeadingAxes; LeadIndex++)
            {
                for(int Column = 0; Column < LeftLastAxis; Column++)
                {
                    result.SetRavelValue (left.GetRavelValue (LeftIndex), ResultIndex);
                    LeftIndex++;
                    ResultIndex++;
                }

                for(int Column = 0; Column < RightLastAxis; Column++)
                {
                    result.SetRavelValue (right.GetRavelValue (RightIndex), ResultIndex); 
                    RightIndex++;
                    ResultIndex++;
                }
            }

            return result;
        }


        /// <summary>
        /// The scalar left is repeated at the start of every row and the last axis grows by one; a
        /// 2×3 right gives 2×4, with the scalar at ravel positions 0 and 4.
        /// </summary>
        private static AplArray _JoinHighRankScalarArray (object left, IAplArray right)
        {
            int Rank = right.Rank;
            int ProductOfLeadingAxes = 1;

            int [] ResultShape = new int [Rank];
            int Axis; 
            int RightCurrentAxis;

            for(Axis = 0; Axis < (Rank - 1); Axis++)
            {
                RightCurrentAxis = right.GetLength (Axis);
                ProductOfLeadingAxes *= RightCurrentAxis;
                ResultShape [Axis] = RightCurrentAxis;
            }

            int RightLastAxis = right.GetLength (Rank - 1);

            ResultShape [ResultShape.Length - 1] = 1 + RightLastAxis;

            var result = new AplArray (ResultShape);

            int RightIndex = 0;
            int ResultIndex = 0;

            for(int LeadIndex = 0; LeadIndex < ProductOfLeadingAxes; LeadIndex++)
            {
                result.SetRavelValue (left, ResultIndex);
                ResultIndex++;

                for(int Column = 0; Column < RightLastAxis; Column++)
                {
                    result.SetRavelValue (right.GetRavelValue (RightIndex), ResultIndex); 
                    RightIndex++;
                    ResultIndex++;
                }
            }

            return result;
        }

        /// <summary>
        /// Mirror of the scalar-first case: the scalar closes every row, so a 2×3 left gives 2×4
        /// with the scalar at ravel positions 3 and 7.
        /// </summary>
        private static AplArray _JoinHighRankArrayScalar (IAplArray left, object right)
        {
            int Rank = left.Rank;
            int ProductOfLeadingAxes = 1;

            int [] ResultShape = new int [Rank];
            int Axis; 
            int LeftCurrentAxis;

            for(Axis = 0; Axis < (Rank - 1); Axis++)
            {
                LeftCurrentAxis = left.GetLength (Axis);
                ProductOfLeadingAxes *= LeftCurrentAxis;
                ResultShape [Axis] = LeftCurrentAxis;
            }

            int LeftLastAxis = left.GetLength (Rank - 1);
            ResultShape [ResultShape.Length - 1] = LeftLastAxis + 1;

            var result = new AplArray (ResultShape);

            int LeftIndex = 0;
            int ResultIndex = 0;

            for(int LeadIndex = 0; LeadIndex < ProductOfLeadingAxes; LeadIndex++)
            {
                for(int Column = 0; Column < LeftLastAxis; Column++)
                {
                    result.SetRavelValue (left.GetRavelValue (LeftIndex), ResultIndex); 
                    LeftIndex++;
                    ResultIndex++;
                }

                result.SetRavelValue (right, ResultIndex); 
                ResultIndex++;
            }
                   
            return result;
        }

        //---------------------------------------------------------------------
        // Ravel (Value:object) : object 
        //---------------------------------------------------------------------

        public static object Ravel (dynamic value)
        {
            // Dispatch picks value.Ravel() for arrays; any other value is wrapped as a one-element
            // vector.
            return _Ravel (value);
        }

        public static AplArray _Ravel (dynamic value)
        {
            var result = new AplArray(1);

            // A plain 5 becomes a vector of length 1 holding 5.
            result.SetRavelValue(value, 0);
          
            return result;
        }

        public static IAplArray _Ravel (IAplArray value)
        {
            return value.Ravel();
        }

        //---------------------------------------------------------------------
        // Partition (Left:object, Right:object) : object 
        //---------------------------------------------------------------------

        public static object Partition (dynamic left, dynamic right)
        {
            // When left is the default argument, this reduces to Enclose of right; otherwise the
            // work goes to MagicFunctions.Partition.Function.
            return IsDefaultArgument (left) ? Enclose (right) : MagicFunctions.Partition.Function(left, right);
        }

        //---------------------------------------------------------------------
        // Enclose (Value:object) : object 
        //---------------------------------------------------------------------

        public static object Enclose (dynamic value)
        {
            // Non-array values come back unchanged through the object overload, so only arrays can
            // gain a level of nesting.
            return _Enclose (value);
        }


        private static object _Enclose (object value)
        {
            return value;
        }

        private static IAplArray _Enclose (IAplArray value)
        {
            // An array of depth zero is returned as it is; any other array becomes the single
            // element of a new scalar-shaped array, which adds one level of nesting.
            if(value.Depth() == 0)
                return value;

            var result = new AplArray (ScalarShape);

            result.SetRavelValue (value, 0);

            return result;
        } 
    }
}
