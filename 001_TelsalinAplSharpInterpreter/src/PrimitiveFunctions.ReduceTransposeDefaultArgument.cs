/*
 * Provides the Reduce operator entry point and the dyadic Transpose primitive, and treats the
 * Right Tack function as the marker for an omitted left argument. Transpose checks the axis list
 * against the right argument's rank, then builds the result shape. It then walks the result in
 * ravel order and maps each result index back to a source index through row-major strides.
 */
using System;
using Telsalin.AplSharp.Interpreter.Runtime;
namespace Telsalin.AplSharp.Interpreter
{
internal static partial class PrimitiveFunctions
{
    private static AplArray _Zilde = AplArray.NewEmptyVector(0);
    private static int[] ScalarShape = new int[0];
    
    /// <summary> APL primitive function Right Tack, used as the marker for an omitted left argument </summary>
    internal static AplFunction DefaultLeftArgument = new AplFunction("⊢", new Func<object, object, object>(Right));
    /// <summary>
    /// Passes the call to the Reduce operator, then unwraps a simple scalar result into its bare
    /// value.
    /// </summary>
    public static object Reduce(object leftArgument, object operand, object rightArgument)
    { return RemoveSimpleScalarArrayWrapper(MagicFunctions.Reduce.Operator.Invoke(leftArgument, operand, rightArgument)); }
    public static object Transpose(object left, object right)
    { 
  var rightArray = right.ToIAplArray();
  // An omitted left argument becomes the reversed axis list, so a plain transpose reverses all
  // axes.
  IAplArray leftArray = IsDefaultArgument(left) ? DefaultTransposeLeftArgument(rightArray) : left.ToIAplArray();
  if (leftArray.Rank > 1)
    throw new RankErrorException();
  var rank = rightArray.Rank;
  if (leftArray.Count != rank)
    throw new LengthErrorException();
  if (rank == 0)
    return right;
  // N[i] is the result axis that receives source axis i; the loop rejects out-of-range axes and
  // finds the highest one, M.
  var N = IntegerArrayNearestToRavelOf(leftArray);
  var M = 0;
  for (int i = 0; i < N.Length; i++)
  {
    var a = N[i];
    if (a < 0 || a >= rank)
      throw new RankErrorException();
    if (M < a)
      M = a;
  }
  var set = new bool[M + 1];
  for (int i = 0; i < N.Length; i++)
  {
    var a = N[i];
    if (a >= rank)
      throw new DomainErrorException();
    set[a] = true;
  }
  // Every result axis from 0 to M must be named, so repeated entries lower the result rank instead
  // of leaving gaps.
  for (int i = 0; i < set.Length; i++)
  {
    if (!set[i])
      throw new RankErrorException();
  }
  var shape = new int[M + 1];
  var originalShape = rightArray.Shape();
  // Each result length is the shortest source length mapped to it; left 0 0 on shape 3 4 gives
  // shape 3, the diagonal.
  for (int j = 0; j < shape.Length; j++)
  {
    int n = int.MaxValue;
    for (int i = 0; i < N.Length; i++)
    {
      if (j == N[i])
      {
        var s = originalShape[i];
        if (s < n)
          n = s;
      }
    }
    shape[j] = n;
  }
  int count = 1;
  for (int s = 0; s < shape.Length; s++)
  {
    count *= shape[s];
  }
  // An empty result still keeps the right argument's prototype.
  AplArray R = count > 0 ? new AplArray(shape) : AplArray.NewArrayWithPrototype(shape, rightArray.PrototypicalElement());
  var indexR = new int[shape.Length];
  var indexL = new int[N.Length];
  // Row-major strides of the source: shape 2 3 gives multipliers 3 1.
  var multipliers = new int[originalShape.Length];
  multipliers[multipliers.Length - 1] = 1;
  for (int i = multipliers.Length - 1; i > 0; i--)
  {
    multipliers[i-1] = originalShape[i] * multipliers[i];
  }
  // indexL is rebuilt from indexR after each step; for left 0 0 on shape 3 4, element k is read at
  // 4k+k.
  for (int ravelIndex = 0; ravelIndex < count; ravelIndex++)
  {
    int valueIndex = 0;
    for (int i = 0; i < indexL.Length; i++)
    {
      valueIndex += indexL[i] * multipliers[i];
    }
    R.SetRavelValue(rightArray.GetValue(valueIndex), ravelIndex);
    IncrementArrayIndex(shape, indexR);
    for (int i = 0; i < indexL.Length; i++)
    {
      indexL[i] = indexR[N[i]];
    }
  }
  return R;
 }
 /// <summary>
 /// Odometer step with the last axis fastest; past the final index it wraps to all zeros.
 /// </summary>
 private static void IncrementArrayIndex(int[] shape, int[] index)
 { for (int d = index.Length - 1; d >= 0; d--)
   { int temp = index[d] + 1;
     if (temp < shape[d])
     { index[d] = temp;
       return; }
           index[d] = 0; } }
 /// <summary>
 /// Builds the axes rank-1 down to 0, so rank 3 gives 2 1 0.
 /// </summary>
 private static IAplArray DefaultTransposeLeftArgument(IAplArray array)
 { int rank = array.Rank;
   var axes = new AplArray(rank);
   int x = 0;
   int y = rank - 1;
   while (x < rank)
   { axes.SetRavelValue(y, x);
     x++;
     y--; }
   return axes; }
    /// <summary>Tests whether the argument is the marker for an omitted left argument</summary>
    /// <param name="value">Object to test</param>
    /// <returns>True if the value is the marker for an omitted left argument; otherwise, false.</returns>
    public static bool IsDefaultArgument(object value)
    { return value == (object)DefaultLeftArgument; }
    private static object RemoveSimpleScalarArrayWrapper(object value)
    {
      var aplArray = value as IAplArray;
      if (aplArray == null)  // not Array
        return value;
      if (aplArray.IsSimpleScalar())
      { return aplArray.GetRavelValue(0); }
        return aplArray;
    }
} 
} // Telsalin.AplSharp.Interpreter
