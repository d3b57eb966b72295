/*
 * Wraps a named two-argument delegate as a callable APL function. Both Call overloads feed that
 * one delegate, and ToString gives back the name.
 */
using System;


namespace Telsalin.AplSharp.Interpreter.Runtime
{
    internal class AplFunction
    {
        public AplFunction(string name, Func<dynamic, dynamic, dynamic> function)
        {
            Name = name;
            Function = function;
        }

        public string Name { get; private set; }
        public Func<dynamic, dynamic, dynamic> Function { get; private set; }

        public dynamic Call(dynamic leftArgument, dynamic rightArgument)
        {
            return Function(
                leftArgument,
                rightArgument
            );
        }

        /// <summary>
        /// A monadic call fills the left slot with PrimitiveFunctions.DefaultLeftArgument, so one
        /// two-argument delegate can serve both valences.
        /// </summary>
        public dynamic Call(dynamic rightArgument)
        {
            return Function(
                PrimitiveFunctions.DefaultLeftArgument,
                rightArgument
            );
        }

        public override string ToString()
        {
            return Name;
        }
    }
}
