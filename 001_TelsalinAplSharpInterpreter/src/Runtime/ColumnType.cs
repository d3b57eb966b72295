namespace Telsalin.AplSharp.Interpreter.Runtime
{

    /// <summary>
    /// Refinement of the system type information. This enables more
    /// detailed pattern matching in cases when this is needed.
    /// </summary>
    enum ColumnType
    {
        /// <summary>
        /// Normal covers values that need no refinement beyond their system type.
        /// </summary>
        Normal,

        Character,

        Array


    }

}
