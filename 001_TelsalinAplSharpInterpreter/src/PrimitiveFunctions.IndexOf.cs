/*
 * With no left argument this falls back to the index generator; otherwise it delegates and unwraps
 * simple scalar results.
 */
using System.Dynamic;
using Telsalin.AplSharp.Interpreter.Runtime;

namespace Telsalin.AplSharp.Interpreter
{
	partial class PrimitiveFunctions
	{
		public static dynamic IndexOf(dynamic left, dynamic right)
		{
			if (IsDefaultArgument(left))
			{
				return IndexGenerator(right);
			}

			return RemoveSimpleScalarArrayWrapper(MagicFunctions.IndexOf.Call(left, right));
		}
	}
}
