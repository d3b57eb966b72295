/*
 * Applies a function item by item across arrays. The monadic path binds a plain function to
 * DefaultLeftArgument, then calls it once on a non-array value or walks an array's ravel into a
 * new array of the same shape. The dyadic path dispatches on rank: a rank-0 or scalar-equivalent
 * operand is paired with every item of the other side. Otherwise ranks and every axis length must
 * match before items are paired by ravel index.
 */
using Telsalin.AplSharp.Interpreter.Runtime;
namespace Telsalin.AplSharp.Interpreter
{
   internal static partial class PrimitiveFunctions
   {
      static object MonadicEach(AplFunction operand, dynamic rightArgument)
      {
         // Binding the left argument lets the curried overloads call the operand with a single
         // item.
         return MonadicEach(new CurriedAplFunction(operand, DefaultLeftArgument), rightArgument);
      }

      static object MonadicEach(CurriedAplFunction operand, dynamic rightArgument)
      {
         if (IsArray(rightArgument))
         {
            return MonadicEach(operand, (IAplArray)rightArgument);
         }

         dynamic result = operand.CallFunction(rightArgument);
         return (IsArray(result) ? AplArray.NewScalar(result) : result); // Enclose result if necessary
      }         

      static object MonadicEach(CurriedAplFunction operand, IAplArray array)
      {
         int n = array.Count;

         if (n == 0) // Wasted computation; we do this just to get the result shape
         {
            return AplArray.NewArrayWithPrototype(array.Shape(), operand.CallFunction(array.PrototypicalElement()));
         }

         var result = new AplArray(array.Shape());

         for (int i = 0; i < n; ++i)
         {
            result.SetRavelValue(operand.CallFunction(array.GetValue(i)), i);
         }

         return result;
      }

      static object DyadicEachArrayArray(IAplArray left, AplFunction function, IAplArray right)
      {
         // A rank-0 operand is unpacked to its single item before dispatch, so two rank-0 operands
         // reach the scalar-scalar case.
         if (left.Rank == 0)
         {
             if (right.Rank == 0) return DyadicEachScalarScalar(left.GetRavelValue(0), function, right.GetRavelValue(0));
             else return DyadicEachScalarArray(left.GetRavelValue(0), function, right);
         }
         else
         {
             if (right.Rank == 0) return DyadicEachArrayScalar(left, function, right.GetRavelValue(0));
             else
             {
                 // These tests run before the rank check below, so a scalar-equivalent operand of
                 // nonzero rank is extended like a scalar instead of raising RankErrorException.
                 // When both sides qualify, the left one is the one unpacked.
                 if (left.IsScalarEquivalent) return DyadicEachScalarArray(left.GetRavelValue(0), function, right);
                 if (right.IsScalarEquivalent) return DyadicEachArrayScalar(left, function, right.GetRavelValue(0));
             }
         }

         if (left.Rank != right.Rank)
         {
            throw new RankErrorException();
         }

         // For example, shapes 2 3 and 2 3 pass, while 2 3 against 3 2 passes the rank check but
         // fails at axis 0.
         for (int i = 0; i < left.Rank; ++i)
         {
            if (left.GetLength(i) != right.GetLength(i))
            {
               throw new LengthErrorException();
            }
         }

         int n = left.Count;

         if (n == 0) // Wasted computation; we do this just to get the result shape
         {
            return AplArray.NewArrayWithPrototype(left.Shape(), function.Call(left.PrototypicalElement(), right.PrototypicalElement()));
         }

         var result = new AplArray(left.Shape());

         for (int i = 0; i < n; ++i)
         {
            result.SetRavelValue(function.Call(left.GetRavelValue(i), right.GetRavelValue(i)), i);
         }

         if (result.IsSimpleScalar())
         {
            return result.GetRavelValue(0);
         }

         return result;
      }

      static object DyadicEachArrayScalar(IAplArray left, AplFunction function, dynamic right)
      {
         int n = left.Count;

         if (n == 0) // Wasted computation; we do this just to get the result shape
         {
            return AplArray.NewArrayWithPrototype(left.Shape(), function.Call(left.PrototypicalElement(), right));
         }

         // Unlike the array-array case, the result is created with the left argument's prototype,
         // not only its shape.
         var result = AplArray.NewArrayWithPrototype(left.Shape(), left.PrototypicalElement());

         for (int i = 0; i < n; ++i)
         {
            result.SetRavelValue(function.Call(left.GetRavelValue(i), right), i);
         }

         if (result.IsSimpleScalar())
         {
            return result.GetRavelValue(0);
         }

         return result;
      }
   }
}
