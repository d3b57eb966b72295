/*
 * Wraps a named zero-argument delegate; Call runs it anew each time and returns its result, and
 * ToString gives the name.
 */
using System;


namespace Telsalin.AplSharp.Interpreter.Runtime
{
    internal class AplNilad
    {
        public AplNilad(string name, Func<dynamic> nilad)
        {
            Name = name;
            Nilad = nilad;
        }

        public string Name { get; private set; }
        public Func<dynamic> Nilad { get; private set; }

        public dynamic Call()
        {
            return Nilad();
        }

        public override string ToString()
        {
            return Name;
        }
    }
}
