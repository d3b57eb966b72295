/*
 * Implements dyadic APL "and" and "or" as primitive functions. Each first checks that both
 * operands are numbers or arrays, then uses dynamic dispatch to pick a private overload by the
 * runtime types of the two values. The scalar overloads settle the cases where each operand is 0
 * or 1 and return a bool. Otherwise they pass the pair to MagicFunctions.Lcm for and, or to
 * MagicFunctions.Gcd for or. The array overloads hand the public function itself to
 * ScalarDyadicExtend, so any call it makes goes back through the same check and dispatch.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using Telsalin.AplSharp.Interpreter.Runtime;

namespace Telsalin.AplSharp.Interpreter
{
    internal static partial class PrimitiveFunctions
    {
        /// <summary>
        /// Dyadic APL "and". The operand check comes first, so a value that is neither a number nor
        /// an array never reaches an overload and raises DomainErrorException instead.
        /// </summary>
        public static dynamic And( dynamic a, dynamic b )
        {
            if( ( IsNumber( a ) || IsArray( a ) ) && ( IsNumber( b ) || IsArray( b ) ) )
                return _And( a, b );
            throw new DomainErrorException();
        }

        private static bool _And( bool a, bool b )
        {
            return a && b;
        }

        private static dynamic _And( bool a, int b )
        {
            // An int of 0 forces false and an int of 1 leaves the bool unchanged, e.g. And(true,
            // 1) gives true. Any other int converts the bool to 0 or 1 and goes to Lcm.
            if( b == 0 )
                return false;
            if( b == 1 )
                return a;
            return MagicFunctions.Lcm.Call( a ? 1 : 0, b );
        }

        private static dynamic _And( int a, bool b )
        {
            if( a == 0 )
                return false;
            if( a == 1 )
                return b;
            return MagicFunctions.Lcm.Call( a, b ? 1 : 0 );
        }

        private static dynamic _And( bool a, double b )
        {
            // Whether a double counts as 0 or 1 is decided through _Equal rather than ==.
            if( _Equal( b, 0d ) )
                return false;
            if( _Equal( b, 1d ) )
                return a;
            return MagicFunctions.Lcm.Call( a ? 1.0 : 0.0
                , b );
        }

        private static dynamic _And( double a, bool b )
        {
            if( _Equal( a, 0d ) )
                return false;
            if( _Equal( a, 1d ) )
                return b;
            return MagicFunctions.Lcm.Call( a
                , b ? 1.0 : 0.0 );
        }

        private static dynamic _And( int a, int b )
        {
            // All four 0/1 pairs return a bool rather than an int, so And(1, 1) yields true. Once
            // either value lies outside 0 and 1, e.g. And(0, 5), both go to Lcm unchanged.
            if( a == 0 && b == 0 )
                return false;
            if( ( a == 0 && b == 1 ) )
                return false;
            if( ( a == 1 && b == 0 ) )
                return false;
            if( ( a == 1 && b == 1 ) )
                return true;
            return MagicFunctions.Lcm.Call( a, b );
        }

        private static dynamic _And( double a, int b )
        {
            if( _Equal( a, 0d ) && b == 0 )
                return false;
            if( ( _Equal( a, 0d ) && b == 1 ) )
                return false;
            if( ( _Equal( a, 1d ) && b == 0 ) )
                return false;
            if( ( _Equal( a, 1d ) && b == 1 ) )
                return true;
            return MagicFunctions.Lcm.Call( a, b );
        }

        private static dynamic _And( int a, double b )
        {
            if( a == 0 && _Equal( b, 0d ) )
                return false;
            if( ( a == 0 && _Equal( b, 1d ) ) )
                return false;
            if( ( a == 1 && _Equal( b, 0d ) ) )
                return false;
            if( ( a == 1 && _Equal( b, 1d ) ) )
                return true;
            return MagicFunctions.Lcm.Call( a, b );
        }

        private static dynamic _And( double a, double b )
        {
            if( _Equal( a, 0d ) && _Equal( b, 0d ) )
                return false;
            if( ( _Equal( a, 0d ) && _Equal( b, 1d ) ) )
                return false;
            if( ( _Equal( a, 1d ) && _Equal( b, 0d ) ) )
                return false;
            if( ( _Equal( a, 1d ) && _Equal( b, 1d ) ) )
                return true;
            return MagicFunctions.Lcm.Call( a, b );
        }

        /// <summary>
        /// With two arrays, And itself becomes the element function, so nested items get the same
        /// operand check.
        /// </summary>
        private static dynamic _And( IAplArray left, IAplArray right )
        {
            return ScalarDyadicExtend( And, left, right );
        }

        private static dynamic _And( dynamic left, IAplArray right )
        {
            return ScalarDyadicExtend( new Func<object, object, object>( And ), left, right );
        }

        private static dynamic _And( IAplArray left, dynamic right )
        {
            return ScalarDyadicExtend( new Func<object, object, object>( And ), left, right );
        }

        /// <summary>
        /// Dyadic APL "or": booleans combine logically, other numbers give their greatest common
        /// divisor, arrays go element by element. Anything else raises a domain error.
        /// </summary>
        public static dynamic Or( dynamic a, dynamic b )
        {
            if( ( IsNumber( a ) || IsArray( a ) ) && ( IsNumber( b ) || IsArray( b ) ) )
                return _Or( a, b );
            throw new DomainErrorException();
        }

        private static bool _Or( bool a, bool b )
        {
            return a || b;
        }

        private static dynamic _Or( bool a, int b )
        {
            // 0 leaves the bool unchanged and 1 makes the result true whatever a is; any other int
            // converts the bool to 0 or 1 and goes to Gcd.
            if( b == 0 )
                return a;
            if( b == 1 )
                return true;
            return MagicFunctions.Gcd.Call( a ? 1 : 0, b );
        }

        private static dynamic _Or( int a, bool b )
        {
            if( a == 0 )
                return b;
            if( a == 1 )
                return true;
            return MagicFunctions.Gcd.Call( a, b ? 1 : 0 );
        }

        private static dynamic _Or( bool a, double b )
        {
            if( _Equal( b, 0d ) )
                return a;
            if( _Equal( b, 1d ) )
                return true;
            return MagicFunctions.Gcd.Call( a ? 1.0 : 0.0
                , b );
        }

        private static dynamic _Or( double a, bool b )
        {
            if( _Equal( a, 0d ) )
                return b;
            if( _Equal( a, 1d ) )
                return true;
            return MagicFunctions.Gcd.Call( a
                , b ? 1.0 : 0.0 );
        }

        private static dynamic _Or( int a, int b )
        {
            // Both zero gives false, and any other pair drawn from 0 and 1 gives true. For
            // example, Or(0, 1) fails the first test, passes the second and returns true. Other
            // values go to Gcd.
            if( a == 0 && b == 0 )
                return false;
            if( ( a == 0 || a == 1 ) && ( b == 0 || b == 1 ) )
                return true;
            return MagicFunctions.Gcd.Call( a, b );
        }

        private static dynamic _Or( double a, int b )
        {
            // Mixed int and double widen the int and reuse the double overload, e.g. Or(1.0, 0)
            // becomes Or(1.0, 0.0) and returns true.
            return _Or( a, (double)b );
        }

        private static dynamic _Or( int a, double b )
        {
            return _Or( (double)a, b );
        }

        private static dynamic _Or( double a, double b )
        {
            // The boolean shortcut needs both flags. With both values in {0, 1}, the result is
            // true unless both are 0. Or(0.5, 1.0) fails the flag for a and goes to Gcd.
            bool aIsBoolean = _Equal( a, 0d ) || _Equal( a, 1d );
            bool bIsBoolean = _Equal( b, 0d ) || _Equal( b, 1d );
            if( aIsBoolean && bIsBoolean )
                return _Equal( a, 1d ) || _Equal( b, 1d );
            return MagicFunctions.Gcd.Call( a, b );
        }

        /// <summary>
        /// Array operands are wrapped with Or as the element function, matching the and overloads
        /// above.
        /// </summary>
        private static dynamic _Or( IAplArray left, IAplArray right )
        {
            return ScalarDyadicExtend( new Func<object, object, object>( Or ), left, right );
        }

        private static dynamic _Or( dynamic left, IAplArray right )
        {
            return ScalarDyadicExtend( new Func<object, object, object>( Or ), left, right );
        }

        private static dynamic _Or( IAplArray left, dynamic right )
        {
            return ScalarDyadicExtend( new Func<object, object, object>( Or ), left, right );
        }
    }
}
