/*
 * Implements the plus primitive: with a default left argument it returns the conjugate of the
 * right, otherwise dynamic dispatch picks a typed _Plus overload from both operands' runtime
 * types. Booleans count as 0 or 1, and any array operand goes to ScalarDyadicExtend with Plus
 * itself, so elements recurse back through this entry point.
 */
using Telsalin.AplSharp.Interpreter.Runtime;
using System;

namespace Telsalin.AplSharp.Interpreter
{
	internal static partial class PrimitiveFunctions
	{

		/// <summary>
		/// Plus (monadic Conjugate, dyadic Add)
		/// </summary>
		public static object Plus(dynamic left, dynamic right)
		{
			if (IsDefaultArgument(left))
				return Conjugate(right);
			// An operand that is neither a number nor an array falls through to a domain error.
			if ((IsNumber(left) || IsArray(left)) && (IsNumber(right) || IsArray(right)))
				return _Plus(left, right);
			throw new DomainErrorException();
		}

		private static object _Plus(Int32 left, Int32 right)
		{
			try
			{
				// checked makes overflow throw, so Int32.MaxValue + 1 is recomputed as Double
				// rather than wrapping to a negative value.
				return checked(left + right);
			}
			catch (System.OverflowException)
			{
				return _Plus((Double)left, (Double)right);
			}
		}
		private static object _Plus(Boolean left, Int32 right)
		{
			if (!left)
				return right;
			return _Plus(1, right);
		}
		private static object _Plus(Int32 left, Boolean right)
		{
			if (!right)
				return left;
			return _Plus(left, 1);
		}
		private static Double _Plus(Double left, Double right)
		{
			return (left + right).ValidDouble();
		}
		private static Object _Plus(Boolean left, Double right)
		{
			if (left)
				return _Plus(1, right);
			return right;
		}
		private static Object _Plus(Double left, Boolean right)
		{
			if (right)
				return _Plus(left, 1.0D);
			return left;
		}
		/// <summary>
		/// True counts as 1, so true + true gives the Int32 2.
		/// </summary>
		private static Int32 _Plus(Boolean left, Boolean right)
		{
			if(left)
			{
				if(right)
					return 2;
				return 1;
			}
			if(right)
				return 1;
			return 0;
		}
		private static Object _Plus(IAplArray left,IAplArray right)
		{
			return ScalarDyadicExtend(Plus, left, right);
		}

		private static Object _Plus(dynamic left, IAplArray right)
		{
			return ScalarDyadicExtend(new Func<object, object, object>(Plus), left, right);
		}
		
		private static Object _Plus(IAplArray left, dynamic right)
		{
			return ScalarDyadicExtend(new Func<object, object, object>(Plus), left, right);
		}



	}
}
