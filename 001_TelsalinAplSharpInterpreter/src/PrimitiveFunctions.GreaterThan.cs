/*
 * Implements APL's dyadic greater-than. The public entry validates its arguments, then dynamic
 * dispatch picks a typed overload: booleans become 0.0 or 1.0, and doubles are compared with
 * tolerance. Arrays go to ScalarDyadicExtend with GreaterThan itself, so each element pair
 * re-enters the entry point.
 */
using System;
using System.Dynamic;
using Telsalin.AplSharp.Interpreter.Runtime;

namespace Telsalin.AplSharp.Interpreter {
	static partial class PrimitiveFunctions {
		public static object GreaterThan(dynamic left, dynamic right) {
			if (IsDefaultArgument(left))
				throw new SyntaxErrorException();

			if ((IsNumber(left) || IsArray(left)) && (IsNumber(right) || IsArray(right)))
				return _GreaterThan(left, right);

			throw new DomainErrorException();
		}

		/// <summary>
		/// For booleans, the only true case is true against false, matching 1 &gt; 0.
		/// </summary>
		static bool _GreaterThan(bool left, bool right) {
			if (left && !right)
				return true;
			return false;
		}

		static bool _GreaterThan(int left, bool right) {
			return _GreaterThan(left, right ? 1.0 : 0.0);
		}

		static bool _GreaterThan(bool left, int right) {
			return _GreaterThan(left ? 1.0 : 0.0, right);
		}

		static bool _GreaterThan(double left, bool right) {
			return _GreaterThan(left, right ? 1.0 : 0.0);
		}

		static bool _GreaterThan(bool left, double right) {
			return _GreaterThan(left ? 1.0 : 0.0, right);
		}

		/// <summary>
		/// Tolerant equality is checked first, so left values within tolerance of right yield false
		/// even if slightly larger.
		/// </summary>
		static bool _GreaterThan(double left, double right) {
			if (AplMath.TolerantlyEqual(left, right))
				return false;
			return left > right;
		}

		static bool _GreaterThan(dynamic left, dynamic right) {
			return left > right;
		}

		static object _GreaterThan(IAplArray left, IAplArray right) {
			return ScalarDyadicExtend(new Func<object, object, object>(GreaterThan), left, right);
		}

		static object _GreaterThan(dynamic left, IAplArray right) {
			return ScalarDyadicExtend(new Func<object, object, object>(GreaterThan), left, right);
		}

		static object _GreaterThan(IAplArray left, dynamic right) {
			return ScalarDyadicExtend(new Func<object, object, object>(GreaterThan), left, right);
		}
	}
}
