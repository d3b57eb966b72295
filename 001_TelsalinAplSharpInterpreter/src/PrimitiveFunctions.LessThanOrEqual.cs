/*
 * Implements dyadic less-than-or-equal by choosing an overload at run time from whether each
 * argument is an IAplArray. Scalar pairs combine the LessThan and Equal results. Array arguments
 * go through ScalarDyadicExtend with the public LessThanOrEqual, so each element pair re-enters
 * the same dispatch.
 */
using System;
using Telsalin.AplSharp.Interpreter.Runtime;
using System.Dynamic;
using Microsoft.CSharp.RuntimeBinder;
using System.Runtime.CompilerServices;


namespace Telsalin.AplSharp.Interpreter
{
   /// <summary>
   /// Provides APL primitive functions. 
   /// </summary>
   internal static partial class PrimitiveFunctions
   {
        public static object LessThanOrEqual(object left, object right)
        {
            // A left argument reported as default cannot be compared, so this raises a syntax
            // error before any comparison runs.
            if (IsDefaultArgument((dynamic)left))
               throw new SyntaxErrorException();
            // Dynamic casts defer overload choice to the runtime argument types: an array on
            // either side selects an IAplArray overload.
            return _LessThanOrEqual((dynamic)left, (dynamic)right);
        }

        private static object _LessThanOrEqual(object left, object right)
        {
            var isLessThan = LessThan((dynamic)left, (dynamic)right);
            // The || short-circuits, so Equal runs only when LessThan yields false.
            return isLessThan || Equal((dynamic)left, (dynamic)right);
        }

        private static object _LessThanOrEqual(IAplArray left, IAplArray right)
        {
            return ScalarDyadicExtend(new Func<object, object, object>(LessThanOrEqual), left, right);
        }

        private static object _LessThanOrEqual(object left, IAplArray right)
        {
            return ScalarDyadicExtend(new Func<object, object, object>(LessThanOrEqual), (dynamic)left, right);
        }

        private static object _LessThanOrEqual(IAplArray left, object right)
        {
            return ScalarDyadicExtend(new Func<object, object, object>(LessThanOrEqual), left, (dynamic)right);
        }
   }
}
