/*
 * Implements APL multiplication for numbers and arrays, and sends calls with a default left
 * argument to Direction. The calls to _Multiply use dynamic arguments, so the runtime picks the
 * typed overload that matches the operands. Array overloads apply Multiply element by element
 * through ScalarDyadicExtend.
 */
using Telsalin.AplSharp.Interpreter.Runtime;
using System;
namespace Telsalin.AplSharp.Interpreter
{
	internal static partial class PrimitiveFunctions
	{
		public static dynamic Multiply(dynamic left, dynamic right)
		{
			if (IsDefaultArgument(left))
			{
				return Direction(right);
			}
			else if ((IsNumber(left) || IsArray(left)) && (IsNumber(right) || IsArray(right)))
			{
				return _Multiply(left, right);
			}

			// Any operand that is neither a number nor an array gives a domain error.
			throw new DomainErrorException();
		}

		private static object _Multiply(int left, int right)
		{
			try
			{
				// checked makes int overflow throw, so 65536 * 65536 retries as double and returns
				// 4294967296.
				return checked(left * right);
			}
			catch (OverflowException)
			{
				return _Multiply((double)left, (double)right);
			}
		}

		private static int _Multiply(bool left, int right)
		{
			// A bool counts as 0 or 1: false gives 0, and true returns the other operand
			// unchanged.
			if (!left)
				return 0;
			else
				return right;
		}

		private static int _Multiply(int left, bool right)
		{
			if (!right)
				return 0;
			else
				return left;
		}

		private static double _Multiply(double left, double right)
		{
			return (left * right).ValidDouble();
		}

		private static double _Multiply(bool left, double right)
		{
			if (!left)
				return 0;
			else
				return right;
		}

		private static double _Multiply(double left, bool right)
		{
			if (!right)
				return 0;
			else
				return left;
		}

		private static int _Multiply(bool left, bool right)
		{
			if (left)
				if (right)
					return 1;
				else 
					return 0;
			else
				return 0;
		}

		private static object _Multiply(IAplArray left, IAplArray right)
		{
		
			return ScalarDyadicExtend(Multiply, left, right);
		}

		private static object _Multiply(dynamic left, IAplArray right)
		{
        
			// Because left is dynamic, the call is bound at runtime, and a method group can't be
			// passed there, so Multiply is wrapped in an explicit Func.
			return ScalarDyadicExtend(new Func<object, object, object>(Multiply), left, right);
		}

		private static object _Multiply(IAplArray left, dynamic right)
		{

			return ScalarDyadicExtend(new Func<object, object, object>(Multiply), left, right);
		}
	}
}
