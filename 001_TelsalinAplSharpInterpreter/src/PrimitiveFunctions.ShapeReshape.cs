/*
 * Implements APL shape and reshape. Reshape treats a default left argument as a request for the
 * shape of the right argument. Otherwise it checks that the left argument is a number or vector of
 * non-negative integers, then picks a _Reshape overload by the runtime type of the right argument.
 * Arrays reshape themselves and scalars fill a new array. Shape dispatches the same way: arrays
 * yield their dimension vector, anything else yields Zilde.
 */
namespace Telsalin.AplSharp.Interpreter
{
    using Telsalin.AplSharp.Interpreter.Runtime;
    
    internal static partial class PrimitiveFunctions
    {
        public static dynamic Reshape(
            dynamic left,
            dynamic right)
        { 
            if (IsDefaultArgument(left))
            {
                return Shape(right);
            }

            if (Rank(left) > 1)
            {
                throw new RankErrorException();
            }

            if (false == (IsNumber(left) || IsArray(left)))
            {
                throw new DomainErrorException();
            }

            int[] shape = IntegerArrayNearestToRavelOf(left);

            for (int j = 0; j < shape.Length; j++)
            {
                if (shape[j] < 0)
                {
                    throw new DomainErrorException();
                }
            }

            return _Reshape(shape, right);
        }

        private static dynamic _Reshape(
            int[] shape,
            object source)
        {
            // An empty shape vector yields the scalar unchanged, so reshaping 5 by an empty shape
            // gives 5.
            if (shape.Length == 0)
            {
                return source;
            }

            int newCount = 1;
            for (var i = 0; i < shape.Length; i++)
            {
                newCount *= shape[i];
            }

            // A zero dimension, e.g. shape 2 0, gives a product of 0, so the empty result keeps
            // the source's prototype instead.
            if (newCount == 0)     
            {
                return AplArray.NewArrayWithPrototype(shape, PrototypeOf(source));
            }
               

            var result = new AplArray(shape);

            // Every cell gets the same scalar: shape 2 3 with source 7 fills six cells with 7.
            for (var i = 0; i < result.Count; i++)
            {
                result.SetRavelValue(source, i);
            }
            return result;
        }

        /// <summary>
        /// Chosen at runtime instead of the object overload whenever the dynamic right argument
        /// implements IAplArray.
        /// </summary>
        private static dynamic _Reshape(
            int[] shape,
            IAplArray source)
        {
            return source.Reshape(shape);
        }

        public static dynamic Shape(object value)
        {
            // The dynamic cast defers overload resolution to runtime, selecting the IAplArray
            // overload for arrays.
            return _Shape((dynamic)value);
        }

        private static AplArray _Shape(IAplArray value)
        {
            var nums = value.Shape();
            AplArray res = new AplArray(nums.Length);
            for (var i = 0; i < nums.Length; i++)
            {
                res.SetRavelValue(nums[i], i);
            }
            return res;
        }

        [System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Usage", "CA1801:ReviewUnusedParameters", MessageId = "value")]
        private static AplArray _Shape(object value)
        {
            return Zilde;
        }
    }
}
