namespace Telsalin.AplSharp.Interpreter
{
    using Telsalin.AplSharp.Interpreter.Runtime;

    /// <summary>
    /// Primitive Function Operators
    ///</summary>
    internal static partial class PrimitiveFunctions
    {
        /// <summary>
        ///Minimum: floor of the right argument when called monadically, otherwise the smaller of both arguments
        ///</summary>
        public static dynamic Minimum(dynamic left, dynamic right)
        {
            // A default left argument marks a monadic call, so only the right argument is used.
            if (IsDefaultArgument(left))
            {
                return Floor(right);
            }
            if ((IsNumber(left) || IsArray(left)) && (IsNumber(right) || IsArray(right)))
            {
                // Arguments are dynamic, so the overload is chosen at run time from their actual
                // types; a bool pairing reaches a typed overload below.
                return _Minimum(left, right);
            }
            // Any other argument type, on either side, is rejected here.
            throw new DomainErrorException();
        }

        /// <summary>
        ///bool _Minimum Code: ⍵ ∧ ⍺
        ///</summary>
        public static bool _Minimum(bool left, bool right)
        {
            // For true/false values the smaller of the two is the same as a logical and, so only
            // true with true gives true.
            if (left)
            {
                if (right)
                {
                    return true;
                }
                return false;
            }
            return false;
        }

        /// <summary>
        ///int _Minimum: boolean argument taken as 1 or 0
        ///</summary>
        public static int _Minimum(bool left, int right)
        {
            // True counts as 1 and false as 0; for example, true and 5 gives 1, and false and -3
            // gives -3.
            return left ? _Minimum(1, right) : _Minimum(0, right);
        }

        /// <summary>
        ///int _Minimum: boolean argument taken as 1 or 0
        ///</summary>
        public static int _Minimum(int left, bool right)
        {
            return right ? _Minimum(left, 1) : _Minimum(left, 0);
        }

        /// <summary>
        ///double _Minimum: boolean argument taken as 1.0 or 0.0
        ///</summary>
        public static double _Minimum(bool left, double right)
        {
            return left ? _Minimum(1.0, right) : _Minimum(0.0, right);
        }

        /// <summary>
        ///double _Minimum: boolean argument taken as 1.0 or 0.0
        ///</summary>
        public static double _Minimum(double left, bool right)
        {
            return right ? _Minimum(left, 1.0) : _Minimum(left, 0.0);
        }

        /// <summary>
        ///object _Minimum: the smaller of both arguments
        ///</summary>
        public static dynamic _Minimum(dynamic left, dynamic right)
        {
            // On a tie the left argument is returned, because only a strictly greater left yields
            // the right one.
            if (left > right)
            {
                return right;
            }
            return left;
        }
    }
}
