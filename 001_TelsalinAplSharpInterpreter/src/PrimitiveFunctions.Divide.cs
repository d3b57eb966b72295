/*
 * Implements APL division: with a default left argument it returns the reciprocal of the right;
 * otherwise the dynamic call binds at runtime to the typed _Divide overload. Booleans count as 0
 * or 1, integers widen to double, and arrays are divided element by element by calling back into
 * Divide.
 */
using System;
using Telsalin.AplSharp.Interpreter.Runtime;

namespace Telsalin.AplSharp.Interpreter
{
	static partial class PrimitiveFunctions
	{
		public static object Divide(dynamic left, dynamic right)
		{
			if (IsDefaultArgument(left))
				return Reciprocal(right);
		    // Any other type pairing throws a domain error.
		    if ((IsNumber(left) || IsArray(left)) && (IsNumber(right) || IsArray(right)))
		        return _Divide(left, right);
		    throw new DomainErrorException();
		}

	    private static double _Divide(int left, int right)
	    {
	        return _Divide((double) left, (double) right);
	    }
	    private static double _Divide(double left,double right)
	    {
            // 0÷0  → 1
            if (left == 0 && right == 0)
                return 1;
			return (left/right).ValidDouble();
		}
        private static double _Divide(bool  left,int right)
        {
            // False stands for 0 and true for 1, so true÷2 becomes 1÷2 = 0.5.
            if(left == false) return _Divide(0, right);
            return _Divide(1, right);
        }
        private static double _Divide(int left,bool right)
        {
            if (right == false) return _Divide(left, 0);
            return _Divide(left, 1);
        }
        private static double _Divide(bool left, double right)
        {
            if (left == false) return _Divide(0.0, right);
            return _Divide(1.0, right);
        }
        private static double _Divide(double left, bool right)
        {
            if (right == false) return _Divide(left, 0.0);
            return _Divide(left, 1.0);
        }
        private static double _Divide(bool left, bool right)
        {
            // Worked out directly to match the numeric rules: true÷false is 1÷0 = +∞, and
            // false÷false follows 0÷0 → 1.
            if(left) {
                if (right)
                    return 1.0;
                return double.PositiveInfinity;
            }
            if (right)
                return 0;
            return 1;
        }
        
        private static object _Divide(IAplArray left, IAplArray right)
	    {
            // Each element pair re-enters Divide, so nested elements get the same dispatch.
            return ScalarDyadicExtend(Divide, left, right);
        }

        private static object _Divide(dynamic left, IAplArray right)
        {
            return ScalarDyadicExtend(new Func<object, object, object>(Divide), left, right);
        }

        private static object _Divide(IAplArray left, dynamic right)
        {
            return ScalarDyadicExtend(new Func<object, object, object>(Divide), left, right);
        }
    }
}
