/*
 * Computes APL's logical nor, true only when both operands are false or zero. Nor lets dynamic
 * dispatch pick a _Nor overload from the runtime types of both operands. Scalar overloads accept
 * booleans and the values 0 and 1 as int or double, and throw a domain error otherwise. Array
 * overloads pass Nor itself to ScalarDyadicExtend, so each element pair goes back through the same
 * checks.
 */
using System;
using Telsalin.AplSharp.Interpreter.Runtime;

namespace Telsalin.AplSharp.Interpreter
{
    static partial class PrimitiveFunctions
    {
        public static dynamic Nor(dynamic a, dynamic b)
        {
            // Both operands are dynamic, so the _Nor call binds at run time to the overload
            // matching their actual types.
            if ((IsNumber(a) || IsArray(a)) && (IsNumber(b) || IsArray(b)))
                return _Nor(a, b);
            throw new DomainErrorException();
        }

        private static dynamic _Nor(bool a, bool b)
        {
            return !(a | b);
        }
        private static dynamic _Nor(bool a, int b)
        {
            // An int 0 acts as false, so the result is the negated boolean, while 1 forces false;
            // for example (false, 0) gives true and (true, 0) gives false.
            if (b == 0)
                return !(a);
            else if (b == 1)
                return false;
            throw new DomainErrorException();
        }
        private static dynamic _Nor(int a, bool b)
        {
            if (a == 0)
                return !(b);
            else if (a == 1)
                return false;
            throw new DomainErrorException();
        }
        private static dynamic _Nor(bool a, double b)
        {
            // Doubles are compared with _Equal against 0 and 1 only, so a value such as 0.5
            // reaches the domain error.
            if (_Equal(b, 0d))
                return !(a);
            else if (_Equal(b, 1d))
                return false;
            throw new DomainErrorException();
        }
        private static dynamic _Nor(double a, bool b)
        {
            if (_Equal(a, 0d))
                return !(b);
            else if (_Equal(a, 1d))
                return false;
            throw new DomainErrorException();
        }
        private static dynamic _Nor(int a, int b)
        {
            // Only (0, 0) yields true, any pair containing a 1 yields false, and values outside 0
            // and 1 reach the throw.
            if (a == 0)
            {
                if (b == 0)
                    return true;
                else if (b == 1)
                    return false;
            }
            else if (a == 1)
            {
                if (b == 0 || b == 1)
                    return false;
            }
            throw new DomainErrorException();
        }
        private static dynamic _Nor(double a, int b)
        {
            if (_Equal(a, 0d))
            {
                if (b == 0)
                    return true;
                else if (b == 1)
                    return false;
            }
            else if (_Equal(a, 1d))
            {
                if (b == 0 || b == 1)
                    return false;
            }
            throw new DomainErrorException();
        }
        private static dynamic _Nor(int a, double b)
        {
            if (a == 0)
            {
                if (_Equal(b, 0d))
                    return true;
                else if (_Equal(b, 1d))
                    return false;
            }
            else if (a == 1)
            {
                if (_Equal(b, 0d) || _Equal(b, 1d))
                    return false;
            }
            throw new DomainErrorException();
        }
        private static dynamic _Nor(double a, double b)
        {
            if (_Equal(a, 0d))
            {
                if (_Equal(b, 0d))
                    return true;
                else if (_Equal(b, 1d))
                    return false;
            }
            else if (_Equal(a, 1d))
            {
                if (_Equal(b, 0d) || _Equal(b, 1d))
                    return false;
            }
            throw new DomainErrorException();
        }
        
        #region Extension
        /// <summary>
        /// With arrays on both sides, this overload is more specific than the mixed ones, so
        /// dispatch picks it.
        /// </summary>
        private static dynamic _Nor(IAplArray left, IAplArray right)
        {
            return ScalarDyadicExtend(Nor, left, right);
        }
        /// <summary>
        /// Handles a scalar left operand with an array right operand; the next overload mirrors it.
        /// </summary>
        private static dynamic _Nor(dynamic left, IAplArray right)
        {
            return ScalarDyadicExtend(new Func<dynamic, dynamic, dynamic>(Nor), left, right);
        }
        private static dynamic _Nor(IAplArray left, dynamic right)
        {
            return ScalarDyadicExtend(new Func<dynamic, dynamic, dynamic>(Nor), left, right);
        }
        #endregion
    }
}
