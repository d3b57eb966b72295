namespace Telsalin.AplSharp.Interpreter.Runtime
{
    /// <summary>
    /// Provides a display format method for its implementors
    /// </summary>
    internal interface IDisplayFormat
    {
        /// <summary>
        /// Returns a display format string for the item
        /// </summary>
        string Format(object item);
    }
}
