namespace Telsalin.AplSharp.Interpreter.Runtime
{
    /// <summary>
    /// Represents an array-like object consistent with APL array standards.
    /// </summary>
    public interface IAplArray
    {

        /// <summary>
        /// Gets the number of dimensions of the current instance.
        /// </summary>
        int Rank { get; }

        /// <summary>
        /// Gets the total number of elements.
        /// </summary>
        int Count { get; }

        /// <summary>
        /// The dimension is zero-based, as in Array.GetLength.
        /// </summary>
        int GetLength(int dimension);

        /// <summary>
        /// Gets the value at the position of the specified single dimension index.
        /// </summary>
        object GetValue(int index);

        /// <summary>
        /// Gets the value at the position of the specified multi-dimension index.
        /// </summary>
        object GetValue(params int[] index);

        /// <summary>
        /// Gets the value at the specified position in ravel order. 
        /// </summary>
        object GetRavelValue(int index);

        /// <summary>
        /// A property, unlike IsSimpleScalar, which is a method; the two are separate members, so a
        /// value may answer them differently.
        /// </summary>
        bool IsScalarEquivalent { get; }

        bool IsSimpleScalar();

        int[] Shape();

        bool SameShapeAs(IAplArray array);

        object PrototypicalElement();

        /// <summary>
        /// Returns object rather than IAplArray, so callers must cast the result.
        /// </summary>
        object Reshape(int[] shape);

        IAplArray Ravel();

        int Depth();

        /// <summary>
        /// Overloads object.Equals with an IAplArray parameter, so which comparison runs depends on
        /// the static type of the argument.
        /// </summary>
        bool Equals(IAplArray array);

    }
}
