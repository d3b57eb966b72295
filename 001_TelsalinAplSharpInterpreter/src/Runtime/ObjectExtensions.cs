/*
 * Extension methods that let the interpreter treat a plain object as an APL value. An int, double
 * or bool counts as a number, and anything other than a function or monadic operator counts as an
 * array. A value that is not an IAplArray is handled as a scalar, with rank 0, depth 0 and one
 * item. ToInt32 routes numbers to the private _ToInt32 overloads, and ToIAplArray wraps scalars in
 * a one-item AplArray. Invalid values raise DomainErrorException.
 */
using System;
using System.Linq.Expressions;

namespace Telsalin.AplSharp.Interpreter.Runtime
{
    internal static class ObjectExtensions
    {
        internal static bool IsNumber(this object value)
        {
            if (value is int || value is double || value is bool)
                return true;
            else
                return false;
        }

        internal static int ToInt32(this object value)
        {
            if (!value.IsNumber())
                throw new DomainErrorException();
            // The dynamic cast picks the _ToInt32 overload from the run-time type. The IsNumber
            // check above guarantees that one of the three overloads matches.
            return _ToInt32((dynamic)value);
        }

        /// <summary>
        /// Booleans convert as true to 1 and false to 0.
        /// </summary>
        private static int _ToInt32(bool value)
        {
            if (value)
                return 1;
            else
            return 0;
        }

        private static int _ToInt32(int value)
        {
            return  value;
        }

        /// <summary>
        /// A double is accepted only when it is near an integer, and then it is rounded to that
        /// integer. The range is checked on the double before the cast, because casting an
        /// out-of-range double to int does not throw.
        /// </summary>
        private static int _ToInt32(double value)
        {
            if (!value.IsANearInteger())
                throw new DomainErrorException();
            double near = value.IntegerNearestTo();
            if (near < Int32.MinValue || near > Int32.MaxValue)
                throw new DomainErrorException();
            return (int)near;
        }

        internal static bool IsArray(this object value)
        {
            if (value is AplFunction || value is AplMonadicOperator)
                return false;
            else
                return true;
        }

        internal static bool IsIAplArray(this object value)
        {
            if (value is IAplArray)
                return true;
            else
                return false;
        }

        /// <summary>
        /// Functions and operators have no rank and raise a domain error. Scalars report rank 0.
        /// </summary>
        internal static int Rank(this object value)
        {
            if (!value.IsArray())
                throw new DomainErrorException();
            if (value.IsIAplArray())
            {
                IAplArray array = (IAplArray)value;
                return array.Rank;
            }
            else
                return 0;
        }

        internal static int Depth(this object value)
        {
            if (!value.IsArray())
                throw new DomainErrorException();
            if (value.IsIAplArray())
            {
                IAplArray array = (IAplArray)value;
                return array.Depth();
            }
            else
                return 0;
        }

        /// <summary>
        /// A plain scalar holds one item.
        /// </summary>
        internal static int Count(this object value)
        {
            if (!value.IsArray())
                throw new DomainErrorException();
            if (value.IsIAplArray())
            {
                IAplArray array = (IAplArray)value;
                return array.Count;
            }
            else
                return 1;
        }

        /// <summary>
        /// An existing IAplArray is returned as it is. Any other array value is wrapped in a new
        /// scalar AplArray holding the value at ravel position 0.
        /// </summary>
        internal static IAplArray ToIAplArray(this object value)
        {
            if (value.IsIAplArray())
                return (IAplArray)value;
            if (!value.IsArray())
                throw new DomainErrorException();
            AplArray array = AplArray.NewScalar();
            array.SetRavelValue(value, 0);
            return array;
        }

        /// <summary>
        /// Rejects infinities and NaN with a domain error and otherwise returns x unchanged, so the
        /// call can sit inside an expression.
        /// </summary>
        internal static double ValidDouble(this double x)
        {
            if (Double.IsInfinity(x) || Double.IsNaN(x))
                throw new DomainErrorException();
            return x;
        }
    }
}
