/*
 * Maximum picks the monadic or dyadic path: a default left argument sends right to Ceiling, and
 * numbers or arrays on both sides go to an _Maximum overload chosen at runtime through dynamic
 * dispatch. Any other input raises DomainErrorException.
 */
using Telsalin.AplSharp.Interpreter;
using Telsalin.AplSharp.Interpreter.Runtime;
namespace Telsalin.AplSharp.Interpreter
{
    static partial class PrimitiveFunctions
    {

        public static object Maximum(object left, object right) { if (IsDefaultArgument((dynamic)left)) { return Ceiling((dynamic)right); } else if ((IsNumber((dynamic)left) || IsArray((dynamic)left)) && (IsNumber((dynamic)right) || IsArray((dynamic)right))) { return _Maximum((dynamic)left, (dynamic)right); } else { throw new DomainErrorException(); } }
        /// <summary>
        /// With two booleans, maximum is logical or.
        /// </summary>
        public static bool _Maximum(bool left, bool right) { if (left) { return true; } if (right) { return true; } return false; }
        /// <summary>
        /// A boolean becomes 0 or 1 in the other operand's type before comparing, so true with 0
        /// gives 1.
        /// </summary>
        public static int _Maximum(bool left, int right) { return left ? _Maximum(1, right) : _Maximum(0, right); }
        public static int _Maximum(int left, bool right) { return right ? _Maximum(left, 1) : _Maximum(left, 0); }
        public static double _Maximum(bool left, double right) { return left ? _Maximum(1d, right) : _Maximum(0d, right); }
        public static double _Maximum(double left, bool right) { return right ? _Maximum(left, 1d) : _Maximum(left, 0d); }
        /// <summary>
        /// Ties return right, because left wins only when strictly greater.
        /// </summary>
        public static dynamic _Maximum(object left, object right) { return (((dynamic)left) > ((dynamic)right)) ? left : right; }

    }
}
