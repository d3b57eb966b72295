/*
 * Extends Maximum across array arguments and implements Ceiling, which raises a domain error for
 * anything other than a number or array and recurses into arrays element by element.
 */
using System;
using Telsalin.AplSharp.Interpreter.Runtime;

namespace Telsalin.AplSharp.Interpreter
{
	static partial class PrimitiveFunctions
	{
		public static object _Maximum(IAplArray left, dynamic right)
		{
			return ScalarDyadicExtend(new Func<object, object, object>(Maximum), left, right);
		}

		public static object _Maximum(dynamic left, IAplArray right)
		{
			return ScalarDyadicExtend(new Func<object, object, object>(Maximum), left, right);
		}

		public static object _Maximum(IAplArray left, IAplArray right)
		{
			return ScalarDyadicExtend(Maximum, left, right);
		}

		public static object Ceiling(dynamic value)
		{
			// The dynamic argument picks the _Ceiling overload by runtime type, so bool and int
			// values come back unchanged.
			if (IsNumber(value) || IsArray(value))
				return _Ceiling(value);

			throw new DomainErrorException();
		}

		static bool _Ceiling(bool value)
		{
			return value;
		}

		static int _Ceiling(int value)
		{
			return value;
		}

		static double _Ceiling(double value)
		{
			// Uses ceil(x) = -floor(-x), so rounding follows _Floor.
			return -_Floor(-value);
		}

		static object _Ceiling(IAplArray value)
		{
			return MonadicScalarExtend(Ceiling, value);
		}
	}
}
