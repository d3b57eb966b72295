/*
 * Computes dyadic NAND for numbers and arrays. Nand checks that both arguments are numbers or
 * arrays, then picks a _Nand overload at run time from their actual types. Scalar overloads accept
 * only values equal to 0 or 1, with bools passing directly, and throw DomainErrorException
 * otherwise. Array overloads pass Nand to ScalarDyadicExtend to apply it to each element.
 */
using System;
using Telsalin.AplSharp.Interpreter.Runtime;

namespace Telsalin.AplSharp.Interpreter {
	internal static partial class PrimitiveFunctions {
		public static object Nand(dynamic a, dynamic b) {
			if ((IsNumber(a) || IsArray(a)) && (IsNumber(b) || IsArray(b)))
				return _Nand(a, b);
			throw new DomainErrorException();
		}

		private static bool _Nand(bool a, bool b) {
			return !(a && b);
		}
		private static object _Nand(bool a, int b) {
			// A zero operand makes the result true whatever a is, while 1 reduces to negating a:
			// true nand 1 gives false.
			if (b == 0) return true;
			else if (b == 1) return !a;
			throw new DomainErrorException();
		}
		private static object _Nand(int a, bool b) {
			if (a == 0) return true;
			else if (a == 1) return !b;
			throw new DomainErrorException();
		}
		private static object _Nand(bool a, double b) {
			// Doubles that _Equal matches to neither 0 nor 1, such as 2.0, fall through to the
			// throw.
			if (_Equal(b, 0)) return true;
			else if (_Equal(b, 1)) return !a;
			throw new DomainErrorException();
		}
		private static object _Nand(double a, bool b) {
			if (_Equal(a, 0)) return true;
			else if (_Equal(a, 1)) return !b;
			throw new DomainErrorException();
		}
		private static object _Nand(int a, int b) {
			if (a == 0) {
				// 0 nand 0 and 0 nand 1 are both true, while 2 in either position throws.
				if (b == 0 || b == 1) return true;
			}
			else if (a == 1) {
				if (b == 0) return true;
				else if (b == 1) return false;
			}
			throw new DomainErrorException();
		}
		private static object _Nand(double a, int b) {
			if (_Equal(a, 0)) {
				if (b == 0 || b == 1) return true;
			}
			else if (_Equal(a, 1)) {
				if (b == 0) return true;
				else if (b == 1) return false;
			}
			throw new DomainErrorException();
		}
		private static object _Nand(int a, double b) {
			if (a == 0) {
				if (_Equal(b, 0) || _Equal(b, 1)) return true;
			}
			else if (a == 1) {
				if (_Equal(b, 0)) return true;
				else if (_Equal(b, 1)) return false;
			}
			throw new DomainErrorException();
		}
		private static object _Nand(double a, double b) {
			if (_Equal(a, 0)) {
				if (_Equal(b, 0) || _Equal(b, 1)) return true;
			}
			else if (_Equal(a, 1)) {
				if (_Equal(b, 0)) return true;
				else if (_Equal(b, 1)) return false;
			}
			throw new DomainErrorException();
		}

		private static object _Nand(IAplArray left, IAplArray right) {
			return ScalarDyadicExtend(Nand, left, right);
		}
		private static object _Nand(dynamic left, IAplArray right) {
			// Nand is wrapped in an explicit Func because a method group cannot be an argument of
			// a call bound dynamically through left.
			return ScalarDyadicExtend(new Func<object, object, object>(Nand), left, right);
		}
		private static object _Nand(IAplArray left, dynamic right) {
			return ScalarDyadicExtend(new Func<object, object, object>(Nand), left, right);
		}
	}
}
