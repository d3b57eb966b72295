/*
 * Implements APL dyadic subtraction, and monadic negation when the left argument is the default
 * marker, over numbers, booleans and arrays. Minus checks the argument kinds and then uses dynamic
 * dispatch to pick a typed _Minus overload; anything else raises a domain error.
 */
namespace Telsalin.AplSharp.Interpreter
{
	using System;
	using Telsalin.AplSharp.Interpreter.Runtime;
	using Microsoft.CSharp.RuntimeBinder;

	internal static partial class PrimitiveFunctions
	{
		public static object Minus(dynamic left, dynamic right)
		{
			if (IsDefaultArgument(left))
			{
				return Negate(right);
			}
			if ((IsNumber(left) || IsArray(left)) && (IsNumber(right) || IsArray(right)))
			{
				// The dynamic arguments make overload resolution happen at run time, based on the
				// actual types of left and right.
				return _Minus(left, right);
			}
			throw new DomainErrorException();
		}

		private static object _Minus(int left, int right)
		{
			try
			{
				// Checked arithmetic throws on overflow, so int.MinValue - 1 lands in the catch
				// and is redone in double as -2147483649.
				return checked(left - right);		
			}
			catch (OverflowException)
			{
				return _Minus((double)left, (double)right);
			}
		}

		private static object _Minus(bool left, int right)
		{
			return left ? _Minus(1, right) : _Minus(0, right);
		}

		private static object _Minus(int left, bool right)
		{
			// False counts as zero, so the left value comes back unchanged.
			return right ? _Minus(left, 1) : left;
		}

		private static double _Minus(double left, double right)
		{
			return ObjectExtensions.ValidDouble(left - right);
		}

		private static object _Minus(bool left, double right)
		{
			return left ? _Minus(1d, right) : _Minus(0d, right);
		}

		private static object _Minus(double left, bool right)
		{
			return right ? _Minus(left, 1d) : left;
		}

		private static int _Minus(bool left, bool right)
		{
			// Booleans count as 0 and 1: true minus false gives 1, false minus true gives -1.
			return (!left) ? ((!right) ? 0 : -1) : ((!right) ? 1 : 0);
		}

		private static object _Minus(IAplArray left, IAplArray right)
		{
			// Minus itself is the element function, so each pair of elements goes back through the
			// same type checks, and nested arrays recurse.
			return ScalarDyadicExtend(new Func<object, object, object>(Minus), left, right);
		}

		private static object _Minus(object left, IAplArray right)
		{
			return ScalarDyadicExtend(new Func<object, object, object>(Minus), (dynamic)left, right);
		}

		private static object _Minus(IAplArray left, object right)
		{
			return ScalarDyadicExtend(new Func<object, object, object>(Minus), left, (dynamic)right);
		}
	}
}
